/*
 * Repository whose entity type is RentalDetail in the company database, adding nothing beyond the
 * generic base.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Core.Modules.Sales.Rentals.Repositories
{
    public class RentalItemsRepository : Repository<RentalDetail, CompanyDbContext>
    {
        public RentalItemsRepository(CompanyDbContext context)
            : base(context)
        {
        }

    }
}
