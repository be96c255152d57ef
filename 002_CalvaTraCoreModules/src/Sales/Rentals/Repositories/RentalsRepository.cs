/*
 * Loads rentals from the company database. It overrides the base lookup by id so that one rental
 * comes back with its contract, customer, shipping customer, details, logs, surcharges and
 * signatures.
 */
using Microsoft.EntityFrameworkCore;
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Sales.Rentals.Repositories
{
    public class RentalsRepository : Repository<Rental, CompanyDbContext>
    {
        public RentalsRepository(CompanyDbContext context) : base(context)
        {
        }

        public async override Task<Rental> GetByIdAsync(string id, bool attach = true)
        {
            // Builds on the base id query and passes attach through. Both detail lines and
            // surcharge lines also load their Item.
            var query = GetByIdQuery(id, attach)
                .Include(r => r.Contract)
                .Include(r => r.Customer)
                .Include(r => r.Details)
                .ThenInclude(d => d.Item)
                .Include(r => r.Logs)
                .Include(r => r.Surcharges)
                .ThenInclude(d => d.Item)
                .Include(r => r.ContractSignatures)
                .Include(r => r.ShippingCustomer)
                ;

            // Returns null when no rental matches the id.
            return await query.FirstOrDefaultAsync();
        }


    }
}
