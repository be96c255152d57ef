/*
 * Provides data access to rental surcharge rows over the company database context and adds nothing
 * to the generic base repository.
 */
using Microsoft.EntityFrameworkCore;
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Core.Modules.Sales.Rentals.Repositories
{
    public class RentalSurchargesRepository : Repository<RentalSurcharge, CompanyDbContext>
    {
        public RentalSurchargesRepository(CompanyDbContext context)
            : base(context)
        {
        }
    }
}
