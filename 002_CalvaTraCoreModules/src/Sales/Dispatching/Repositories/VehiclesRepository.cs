/*
 * Gives Vehicle records in CompanyDbContext the shared Repository base behavior and adds no
 * queries of its own.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Trucking;

namespace CalvaTra.Core.Modules.Sales.Dispatching.Repositories
{
    public class VehiclesRepository : Repository<Vehicle, CompanyDbContext>
    {
        public VehiclesRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
