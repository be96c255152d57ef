using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Reports.Repositories
{
    /// <summary>
    /// The rules that allow users and user groups to run reports or report categories of the company database.
    /// </summary>
    public class ReportAuthorizationRepository : Repository<ReportAuthorizationRule, CompanyDbContext>
    {
        public ReportAuthorizationRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
