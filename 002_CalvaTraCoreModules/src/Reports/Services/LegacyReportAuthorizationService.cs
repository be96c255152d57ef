using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Reports.Repositories;
using CalvaTra.DataModels.Reports;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Reports.Services
{
    /// <summary>
    /// Reads the report permissions the legacy server keeps: a legacy report is granted by naming
    /// its id or CRAM id among the policies of a user's authorization or of a user group.
    /// </summary>
    public class LegacyReportAuthorizationService
    {
        private readonly ReportAuthorizationRepository authorizationRepository;

        public LegacyReportAuthorizationService(ReportAuthorizationRepository authorizationRepository)
        {
            this.authorizationRepository = authorizationRepository;
        }

        /// <summary>
        /// The legacy permissions as new, unsaved report authorization rules, one per user (or user
        /// group) and report. With a user id only that user's permissions are read; without one,
        /// those of every user and user group.
        /// </summary>
        public async Task<List<ReportAuthorizationRule>> CramAuthRulesInNewFormat(string userId = null)
        {
            var context = authorizationRepository.context;
            var reports = await context.Reports.AsNoTracking().Where(r => r.CramId != null).ToListAsync();
            var now = DateTime.Now;

            var grants = (await context.UserAuthorizations.AsNoTracking()
                    .Where(a => userId == null || a.UserId == userId)
                    .ToListAsync())
                .Select(a => (UserId: a.UserId, UserGroupId: (string)null, Policies: a.Policies))
                .ToList();

            if (userId == null)
            {
                grants.AddRange((await context.UserGroups.AsNoTracking().ToListAsync())
                    .Select(g => (UserId: (string)null, UserGroupId: g.Id, Policies: g.Policies)));
            }

            return grants
                .SelectMany(g => reports
                    .Where(r => g.Policies?.Any(p => p == r.Id || p == r.CramId) ?? false)
                    .Select(r => new ReportAuthorizationRule
                    {
                        Id = Guid.NewGuid().ToString(),
                        UserId = g.UserId,
                        UserGroupId = g.UserGroupId,
                        ReportId = r.Id,
                        ReportIsCustom = r.IsCustom,
                        Added = now,
                        Updated = now
                    }))
                .ToList();
        }
    }
}
