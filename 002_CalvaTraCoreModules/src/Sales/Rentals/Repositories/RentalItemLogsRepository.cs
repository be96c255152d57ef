/*
 * Repository for RentalItemLog entities in the company database, adding nothing beyond the generic
 * Repository base.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Core.Modules.Sales.Rentals.Repositories
{
    public class RentalItemLogsRepository : Repository<RentalItemLog, CompanyDbContext>
    {
        public RentalItemLogsRepository(CompanyDbContext context)
            : base(context)
        {
        }

    }
}
