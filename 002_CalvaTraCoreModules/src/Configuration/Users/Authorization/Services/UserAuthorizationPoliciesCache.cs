/*
 * Builds and caches, per user id, the authorization policies a user holds in every company, and
 * answers membership questions from that cache. For a user not yet cached, LoadPolicies queries
 * each company database in parallel for three things: the user's direct policy strings, the
 * policies of groups listing the user as a member, and report rules for the user or those groups.
 * It turns them into CompanyAuthorizationPolicy entries. Later lookups read the cached list until
 * InvalidateCache drops it, and every query method goes through GetUserPolices, so any of them may
 * trigger the load.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Lib.Dictionaries;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Models;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Users;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Users.Authorization.Services
{
    /// <summary>
    ///     This class provides caching of user policies.
    /// </summary>
    public class UserAuthorizationPoliciesCache
    {
        /// <summary>
        /// Used to open service scopes, so database contexts and services are resolved on each load
        /// instead of being held by the cache.
        /// </summary>
        private readonly IHost host;

        /// <summary>
        /// Cached policy lists keyed by user id; an entry stays until InvalidateCache removes it or
        /// clears the whole dictionary.
        /// </summary>
        private readonly LazyConcurrentDictionary<string, List<CompanyAuthorizationPolicy>> policies = 
            new LazyConcurrentDictionary<string, List<CompanyAuthorizationPolicy>>();

        public UserAuthorizationPoliciesCache(IHost host)
        {
            this.host = host;
        }
        /// <summary>
        ///     Returns all cached policies
        /// </summary>
        public IEnumerable<CompanyAuthorizationPolicy> GetAllPolices()
        {
            // Reads every user id from the application database, then fetches each user's list in
            // parallel, loading any uncached user from the company databases; the flattened result
            // has no fixed order across users.
            var db = host.Services.CreateScope().ServiceProvider.GetRequiredService<ApplicationDbContext>();
            var policies = new ConcurrentBag<List<CompanyAuthorizationPolicy>>();
            Parallel.ForEach(db.Users.Select(u => u.Id).ToList(), id =>
            {
                policies.Add(GetUserPolices(id));
            });
            return policies.SelectMany(p => p);
        }


        /// <summary>
        ///     Returns all user policies for all companies.
        /// </summary>
        public List<CompanyAuthorizationPolicy> GetUserPolices(string userId)
        {
            // The factory blocks on the async load with Result, so the first call for a user waits
            // for all company queries to finish, while later calls return the stored list.
            return this.policies.GetOrAdd(userId, id => {
                return LoadPolicies(id).Result;
            });
        }


        public List<CompanyAuthorizationPolicy> GetUserPoliciesForCompany(string userId, string companyId)
        {
            return GetUserPolices(userId).Where(c => c.CompanyId == companyId).ToList();
        }

        public bool HasUserPolicyForCompany(string userId, string companyId, string policyId)
        {
            return GetUserPolices(userId).Where(c => c.CompanyId == companyId).Where(c => c.PolicyId == policyId).Any();
        }

        public bool UserHasPolicy(string userId, string companyId, string policy)
        {
            // Gives the same answer as HasUserPolicyForCompany for the same arguments.
            return GetUserPolices(userId).Where(c => c.CompanyId == companyId).Where(p => p.PolicyId == policy).FirstOrDefault() != null;
        }

        public List<string> GetCompaniesForAdmin(string userId)
        {
            // A company appears once per matching CompanyAdmin entry, so a user granted it both
            // directly and through a group gets that company id twice.
            return GetUserPolices(userId).Where(p => p.PolicyId == "CompanyAdmin").Select(c => c.CompanyId).ToList();
        }

        public List<string> GetCompaniesForUser(string userId)
        {
            // Associates are included as well, so the result contains every company
            // GetCompaniesForAdmin returns for the same user.
            return GetUserPolices(userId).Where(p => p.PolicyId == "CompanyAdmin" || p.PolicyId == "CompanyAssociate").Select(c => c.CompanyId).ToList();
        }

        public bool InvalidateCache(string userId = null)
        {
            // A null id clears every user's entry; otherwise only that user's list is dropped and
            // reloaded on the next lookup, and the dictionary's own result is returned.
            if (userId == null)
            {
                return policies.Clear();
            }
            return policies.TryRemove(userId);
        }

        private async Task<List<CompanyAuthorizationPolicy>> LoadPolicies(string userId)
        {
            var scope = host.Services.CreateScope();
            var logger = scope.ServiceProvider.GetRequiredService<ILogger<UserAuthorizationPoliciesCache>>();
            var factory = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>();
            var companyService = scope.ServiceProvider.GetRequiredService<CompaniesService>();

            var policies = new ConcurrentBag<CompanyAuthorizationPolicy>();
            // Each company is read in parallel, so entries from different companies land in the
            // shared bag in no fixed order.
            Parallel.ForEach(await companyService.Get(true).Select(c => c.Id).ToListAsync(), id =>
            {
                try
                {
                    var db = factory.CreateDbContextFromCompanyId(id, false);
                    // Only the first authorization row for the user is read; without one,
                    // policyStrings stays null and no direct policies are added.
                    string[] policyStrings = db.UserAuthorizations.FirstOrDefault(u => u.UserId == userId)?.Policies;
                    // All groups are read into memory and filtered there; a group whose Members is
                    // null counts as not containing the user.
                    var groups = db.UserGroups.ToList().Where(g => g.Members?.Contains(userId) ?? false).ToList();

                    if (policyStrings != null)
                    {
                        foreach (var policy in policyStrings)
                        {
                            policies.Add(new CompanyAuthorizationPolicy()
                            {
                                CompanyId = id,
                                PolicyId = policy,
                                UserId = userId,
                                Enabled = true,
                                Type = PolicyType.Policy
                            });
                        }
                    }

                    if (groups != null)
                    {
                        foreach (var g in groups)
                        {
                            // Each group policy becomes its own entry tagged with that group's id,
                            // so a policy held directly and through two groups appears three
                            // times.
                            foreach (var policy in g.Policies)
                            {
                                policies.Add(new CompanyAuthorizationPolicy()
                                {
                                    CompanyId = id,
                                    PolicyId = policy,
                                    GroupIds = new string[] { g.Id },
                                    UserId = userId,
                                    Enabled = true,
                                    Type = PolicyType.Policy
                                });
                            }
                        }
                    }

                    var groupIds = db.UserGroups.ToList().Where(u => u.Members?.Contains(userId) ?? false).Select(g => g.Id).ToList();

                    // Rules match when assigned to the user or to any of the user's groups; the
                    // includes load the report's category links and the category's report links
                    // used below.
                    var reportRules = db.ReportAuthorizationRules
                    .Where(r => r.UserId == userId || groupIds.Contains(r.UserGroupId))
                    .Include(r => r.Report)
                    .ThenInclude(r => r.CategoryLinks)
                    .ThenInclude(l => l.Category)
                    .Include(r => r.Category)
                    .ThenInclude(c => c.ReportLinks)
                    .ThenInclude(c => c.Report)
                    .ToList();

                    // A report rule yields one entry per category the report is linked to,
                    // parented to that category's ParentPolicyId; a report linked to two
                    // categories gives two entries with the same PolicyId, and one with no links
                    // gives none.
                    List<CompanyAuthorizationPolicy> reportPolicies = reportRules.Where(r => !string.IsNullOrEmpty(r.ReportId) && r.Report != null).SelectMany(
                        r => r.Report.CategoryLinks.Select(l => new CompanyAuthorizationPolicy()
                        {
                            PolicyId = r.ReportId.CustomizeReportId(r.Report.IsCustom),
                            UserId = userId,
                            CompanyId = id,
                            Enabled = true,
                            ParentId = l.Category.ParentPolicyId,
                            Type = PolicyType.Report
                        })).ToList();

                    // A category rule yields one entry per report in the category, parented to the
                    // category id, skipping reports whose raw id is among the user's direct policy
                    // strings.
                    reportPolicies.AddRange(reportRules.Where(r => !string.IsNullOrEmpty(r.CategoryId) && r.Category != null).SelectMany(
                        r => r.Category.ReportLinks.Where(l => !(policyStrings?.Any(a => a == l.ReportId) ?? false)).Select(l => new CompanyAuthorizationPolicy()
                        {
                            PolicyId = l.ReportId.CustomizeReportId(l.Report.IsCustom),
                            UserId = userId,
                            CompanyId = id,
                            Enabled = true,
                            ParentId = l.CategoryId,
                            Type = PolicyType.Report
                        })
                    ).ToList());

                    if (groups != null)
                    {
                        foreach (var policy in reportPolicies)
                        {
                            policies.Add(policy);
                        }
                    }

                }
                catch (System.Exception ex)
                {
                    if (logger != null)
                    {

                        // A failure in one company is logged and the loop continues; entries
                        // already added for that company before the failure stay in the result.
                        logger.LogError(ex, "An error occured while reading user authorization policies for User: {userId} in Company: {id}", userId, id);

                    }
                }
            });
            // The bag is copied into a list, which GetUserPolices stores as the user's cached
            // value.
            return policies.ToList();
        }
    }
}
