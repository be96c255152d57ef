/*
 * Repository for RentalContract entities in the company database, adding nothing beyond the
 * generic Repository base.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Core.Modules.Sales.Rentals.Repositories
{
    public class RentalContractsRepository : Repository<RentalContract, CompanyDbContext>
    {
        public RentalContractsRepository(CompanyDbContext context)
            : base(context)
        {
        }

    }
}
