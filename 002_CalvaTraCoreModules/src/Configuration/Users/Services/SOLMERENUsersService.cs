using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Companies.Repositories;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Models;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.Core.Modules.Reports.Services;
using CalvaTra.Core.Modules.Reports.Repositories;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Users;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Users.Services
{
    public class SOLMERENUsersService
    {
        private readonly ICompanyDbContextFactory factory;
        private readonly UserManager<User> userManager;
        private readonly ReportAuthorizationRepository authorizationRepository;
        private readonly LegacyReportAuthorizationService reportAuthorizationService;
        private readonly IDbContextFactory<ApplicationDbContext> dbFactory;
        private readonly UserAuthorizationPoliciesCache policyCache;

        public SOLMERENUsersService(ICompanyDbContextFactory factory,
                                UserManager<User> userManager,
                                ReportAuthorizationRepository authorizationRepository,
                                LegacyReportAuthorizationService reportAuthorizationService,
                                IDbContextFactory<ApplicationDbContext> dbFactory,
                                UserAuthorizationPoliciesCache policyCache)
        {
            this.factory = factory;
            this.userManager = userManager;
            this.authorizationRepository = authorizationRepository;
            this.reportAuthorizationService = reportAuthorizationService;
            this.dbFactory = dbFactory;
            this.policyCache = policyCache;
        }

        public async Task MigrateUserReportPermissions(string companyId, string userId = null)
        {
            var appDbContext = dbFactory.CreateDbContext();
            // Rules in every company with a UserId under 30 characters are taken to hold a
            // username, not an Id, whatever userId was passed.
            var rulesWithUserNames = await authorizationRepository
                .Get()
                .Where(a => a.UserId.Length < 30)
                .ToListAsync();

            //remove rules for webuser that used usernames from the rules for some reason and changed them to ids
            if (rulesWithUserNames.Any())
            {
                foreach (var rule in rulesWithUserNames)
                {
                    // Usernames are matched case-insensitively; an unmatched rule is deleted, a
                    // matched one rewritten to the user's Id.
                    var user = await appDbContext.Users.FirstOrDefaultAsync(u => u.UserName.ToLower() == rule.UserId.ToLower());
                    if (user == null)
                        await authorizationRepository.DeleteAsync(rule);
                    else
                        rule.UserId = user?.Id;
                }
                // Saved before existingRules is read, so the comparison below sees Ids rather than
                // usernames.
                await authorizationRepository.SaveChangesAsync();
            }

            //migrate legacy type reports permissions to the new from, deleting old permissions for them
            var cramRules = await reportAuthorizationService.CramAuthRulesInNewFormat(userId);

            // now getting rid of old report permissions for cramIds
            // the old ones are the ones that exist in the DB, for which those same permissions do not exist in the newly
            // calculated "cramRules"
            var existingRules = await authorizationRepository
                .Get()
                .Where(r => string.IsNullOrEmpty(userId) || r.UserId == userId)
                .Include(r => r.Report)
                .ToListAsync();

            // Only rules on reports whose CramId starts with 1 to 9 count as legacy and may be
            // removed; others are never removed here.
            var cramIds = new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            // Two rules are the same when UserId, UserGroupId, AllowAll, CategoryId and ReportId
            // all match.
            var oldRules = existingRules.Where(r => cramRules.FirstOrDefault(e =>
                e.UserId == r.UserId && e.UserGroupId == r.UserGroupId && e.AllowAll == r.AllowAll &&
                e.CategoryId == r.CategoryId && e.ReportId == r.ReportId) == null)
                .Where(r => r.Report != null && r.Report.CramId != null)
                .Where(r => cramIds.Contains(r.Report.CramId.FirstOrDefault()))
                .ToList();

            // Only add the rules that are not already there
            var rulesThatNotExist = cramRules.Where(r => existingRules.FirstOrDefault(e =>
                e.UserId == r.UserId && e.UserGroupId == r.UserGroupId && e.AllowAll == r.AllowAll &&
                e.CategoryId == r.CategoryId && e.ReportId == r.ReportId) == null).ToList();

            // Additions and removals are only staged here and saved together with the policy
            // changes.
            await authorizationRepository.context.AddRangeAsync(rulesThatNotExist);
            authorizationRepository.context.RemoveRange(oldRules);

            //give all the report users "Associate" privilege. This is important because the non-Admin and non-Associate users will otherwise not be able to get any
            //full user data, and as a result, will not be able to see reports they are allowed to view

            foreach (var uId in cramRules.Where(r => !string.IsNullOrEmpty(r.UserId)).Select(r => r.UserId).Distinct())
            {
                //skip admins and associates
                if (policyCache.GetUserPoliciesForCompany(uId, companyId).Any(p => p.PolicyId == "CompanyAdmin" || p.PolicyId == "CompanyAssociate"))
                    continue;
                // Otherwise, add the permission for the user
                var policy = await authorizationRepository.context.UserAuthorizations.FirstOrDefaultAsync(a => a.UserId == uId);
                // Users already holding CompanyAdmin or CompanyAssociate for this company never
                // reach this point.
                var newPolicies = new string[] { "CompanyAssociate" };
                if (policy == null)
                {
                    await authorizationRepository.context.UserAuthorizations.AddAsync(new UserAuthorization
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        UserId = uId,
                        Policies = newPolicies
                    });
                }
                else
                {
                    // Appends to the existing policies instead of replacing them.
                    policy.Policies = policy.Policies.Concat(newPolicies).ToArray();
                }
            }

            // One save commits rule additions, removals and policy grants; the cache is then
            // cleared for userId, null when all users were migrated.
            await authorizationRepository.context.SaveChangesAsync();

            //refresh policies
            policyCache.InvalidateCache(userId);
        }

        /// <summary>
        /// Returns quietly when the user does not exist; legacy users are refused because they may
        /// be shared between companies.
        /// </summary>
        public async Task DeleteABCuser(string username, int? requestingServer = null)
        {
            User webUser = await userManager.FindByNameAsync(username);
            if (webUser == null)
                return;
            if (SOLMERENUserHelpers.IsLegacyUser(username))
                throw new ApplicationException("Legacy users are often shared between companies. " + username + " was not deleted from the web server.");

            // With no requestingServer the ownership check is skipped.
            if (requestingServer.HasValue && requestingServer != webUser.OwnedByLegacyServer)
            {
                throw new OwnedByAnotherServerException("The username " + username + " is owned by a different legacy server and may not be deleted.");
            }

            IdentityResult result = await userManager.DeleteAsync(webUser);

            // Company-side cleanup runs only after the identity user is gone, so a failed delete
            // leaves every company untouched.
            if (result.Succeeded) // now that it was deleted successfully, delete dependants from child DB's
            {
                // Iterate on all the companies
                var appContext = dbFactory.CreateDbContext();
                // Every company is visited because rules and credentials for the user may exist in
                // any of them.
                var companies = await appContext.Companies.ToListAsync();
                foreach (var company in companies)
                {
                    // construct the DB context and clean up leftover rules and user from the DB
                    var db = factory.CreateDbContextFromCompanyId(company.Id);

                    // Rules are matched by user Id, credentials by username ignoring case.
                    db.RemoveRange(db.ReportAuthorizationRules.Where(r => r.UserId == webUser.Id));

                    db.RemoveRange(db.UserCredential.Where(r => r.Id.ToLower() == username.ToLower()));

                    // Each company saves on its own; a failure partway leaves earlier companies
                    // cleaned and the identity user already deleted.
                    await db.SaveChangesAsync();
                }

                //reset permissions
                policyCache.InvalidateCache(webUser.Id);
            }
            else
                throw new AggregateException("Failed to delete web user!", GetErrors(result.Errors));
        }
        /// <summary>
        /// Wraps each IdentityError as an exception for the AggregateException above.
        /// </summary>
        private static IEnumerable<Exception> GetErrors(IEnumerable<IdentityError> errors)
        {
            foreach (var error in errors)
                yield return new Exception(error.Code + ": " + error.Description);
        }
    }
}
