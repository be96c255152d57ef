/*
 * Exposes rentals on the root query behind the "RentalsRead" policy: an access probe and a
 * filterable, sortable query with related entities eagerly loaded.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace CalvaTra.WebServer.Modules.Sales.Rentals
{
    [ExtendObjectType(OperationTypeNames.Query)]
    public class RentalQueries
    {

        [Authorize(Policy = "RentalsRead")]
        public bool? CanViewRentals() => true;

        [Authorize(Policy = "RentalsRead")]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Rental> Rentals([Service] ICompanyDbContextFactory factory) {

            // Eager-loads the customer and shipping customer with zip codes, the details, logs and
            // surcharges with their items, and the shipments with their shipment and its load.
            // Because Customer and ShippingCustomer arrive filled, RentalExtension returns them
            // without loader calls. Filtering and sorting compose onto this query before it runs.
            // The field has no paging, so the whole filtered set is returned.
            return factory.CreateDbContext().Rentals
                                            .Include(r => r.Customer)
                                                .ThenInclude(c => c.ZipCode)
                                            .Include(r => r.ShippingCustomer)
                                                .ThenInclude(c => c.ZipCode)
                                            .Include(r => r.Details)
                                                .ThenInclude(d => d.Item)
                                            .Include(r => r.Logs)
                                                .ThenInclude(l => l.Item)
                                            .Include(r => r.Surcharges)
                                                .ThenInclude(c => c.Item)
                                            .Include(r => r.Shipments)
                                                .ThenInclude(c => c.Shipment)
                                                .ThenInclude(s => s.Load);
        }
    }
}
