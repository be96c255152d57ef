/*
 * Gives Driver records in CompanyDbContext the shared Repository base behavior and adds no queries
 * of its own.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Trucking;

namespace CalvaTra.Core.Modules.Sales.Dispatching.Repositories
{
    public class DriversRepository : Repository<Driver, CompanyDbContext>
    {
        public DriversRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
