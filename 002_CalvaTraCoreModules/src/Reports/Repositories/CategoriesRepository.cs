using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Reports.Repositories
{
    /// <summary>
    /// The report categories of the company database.
    /// </summary>
    public class CategoriesRepository : Repository<Category, CompanyDbContext>
    {
        public CategoriesRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
