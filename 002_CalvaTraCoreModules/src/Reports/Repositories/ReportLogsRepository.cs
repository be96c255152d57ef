using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Reports.Repositories
{
    /// <summary>
    /// The report logs of the company database.
    /// </summary>
    public class ReportLogsRepository : Repository<Log, CompanyDbContext>
    {
        public ReportLogsRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
