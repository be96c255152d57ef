using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Reports.Repositories
{
    /// <summary>
    /// The reports of the company database.
    /// </summary>
    public class ReportsRepository : Repository<Report, CompanyDbContext>
    {
        public ReportsRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
