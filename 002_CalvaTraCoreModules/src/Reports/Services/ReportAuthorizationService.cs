using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Reports.Services
{
    /// <summary>
    /// Decides from a company's report authorization rules whether a user may run a report.
    /// </summary>
    public class ReportAuthorizationService
    {
        private readonly ICompanyDbContextFactory factory;
        private readonly ApplicationDbContext applicationDb;

        public ReportAuthorizationService(ICompanyDbContextFactory factory, ApplicationDbContext applicationDb)
        {
            this.factory = factory;
            this.applicationDb = applicationDb;
        }

        /// <summary>
        /// True when a rule that is not deleted grants the report, or a category linked to it, to
        /// the user or to a user group the user is a member of. An unknown user name is refused.
        /// </summary>
        public async Task<bool> IsAuthorizedAsync(string reportId, string userName, string companyId)
        {
            var normalizedUserName = userName?.ToUpperInvariant();
            var userId = await applicationDb.Users
                .Where(u => u.NormalizedUserName == normalizedUserName)
                .Select(u => u.Id)
                .FirstOrDefaultAsync();
            if (userId == null)
            {
                return false;
            }

            await using var db = factory.CreateDbContextFromCompanyId(companyId);
            var groupIds = (await db.UserGroups.AsNoTracking().ToListAsync())
                .Where(g => g.Members?.Contains(userId) ?? false)
                .Select(g => g.Id)
                .ToList();
            var categoryIds = await db.ReportCategoryLinks
                .Where(l => l.ReportId == reportId)
                .Select(l => l.CategoryId)
                .ToListAsync();

            return await db.ReportAuthorizationRules.AnyAsync(r =>
                !r.IsDeleted &&
                (r.UserId == userId || groupIds.Contains(r.UserGroupId)) &&
                (r.ReportId == reportId || categoryIds.Contains(r.CategoryId)));
        }
    }
}
