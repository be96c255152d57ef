using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Reports.Repositories
{
    /// <summary>
    /// The report stylesheets of the company database.
    /// </summary>
    public class StylesheetsRepository : Repository<Stylesheet, CompanyDbContext>
    {
        public StylesheetsRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
