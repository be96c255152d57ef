/*
 * Reads one user group from a company database and turns the policy names stored on it into
 * authorization policy records credited to that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Models;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Users.Authorization.Services
{
    /// <summary>
    /// The policies a user group grants its members in a company.
    /// </summary>
    public class GroupAuthorizationService
    {
        private readonly ICompanyDbContextFactory factory;

        public GroupAuthorizationService(ICompanyDbContextFactory factory)
        {
            this.factory = factory;
        }

        public async Task<List<CompanyAuthorizationPolicy>> GroupPoliciesAsync(string groupId, string companyId)
        {
            // A null or empty company id falls back to the factory's parameterless context instead
            // of a company's, and CompanyId on every result then carries that same null or empty
            // value.
            await using var context = string.IsNullOrEmpty(companyId)
                ? factory.CreateDbContext()
                : factory.CreateDbContextFromCompanyId(companyId);
            // The group is only read, so it is loaded without change tracking.
            var group = await context.UserGroups.AsNoTracking().FirstOrDefaultAsync(g => g.Id == groupId);

            // A missing group, or one with no Policies, gives an empty list; otherwise each name
            // becomes one enabled record of type Policy whose only GroupIds entry is this group,
            // e.g. policies "A" and "B" give two records.
            return (group?.Policies ?? Array.Empty<string>())
                .Select(policy => new CompanyAuthorizationPolicy
                {
                    CompanyId = companyId,
                    PolicyId = policy,
                    GroupIds = new[] { groupId },
                    Enabled = true,
                    Type = PolicyType.Policy
                })
                .ToList();
        }
    }
}
