/*
 * Adds customer, shipping customer, details and dates fields to the Rental GraphQL type. When a
 * navigation property was already loaded, for example by the Include chain in the rentals query,
 * it is returned directly. Otherwise the field goes through a data loader, so the rentals in one
 * response share one batched query per relation.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Rentals;
using CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.DataLoaders;
using CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.DataLoaders;
using HotChocolate;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Rentals.Extensions
{
    [ExtendObjectType(typeof(Rental))]
    public class RentalExtension
    {
        public async Task<Customer> GetCustomer([Parent] Rental rental, CustomerByIdDataLoader dataloader)
        {
            // Uses the loaded Customer if present; otherwise it batches a lookup by CustomerId.
            return rental.Customer ?? await dataloader.LoadAsync(rental.CustomerId).ConfigureAwait(false);
        }

        public async Task<Name> GetShippingCustomer([Parent] Rental rental, NameByIdDataLoader loader)
        {
            // Rentals without a ShippingCustomerId resolve to null without calling the loader.
            // Otherwise the loaded navigation is preferred over a batched name lookup.
            return rental.ShippingCustomerId == null ? null : rental.ShippingCustomer ?? await loader.LoadAsync(rental.ShippingCustomerId).ConfigureAwait(false);
        }

        /// <summary>
        /// The group loader collects rental ids and fetches their details in one query. A rental
        /// with no details gets an empty array.
        /// </summary>
        public Task<RentalDetail[]> GetDetails([Parent] Rental rental, IResolverContext context, [Service] ICompanyDbContextFactory factory) => context.GroupDataLoader<string, RentalDetail>(async (keys, ct) =>
        {
            List<RentalDetail> details = await factory.CreateDbContext().RentalDetails.Where(r => keys.Contains(r.RentalId)).ToListAsync(ct).ConfigureAwait(false);
            return details.ToLookup(t => t.RentalId);
        }).LoadAsync(rental.Id);

        public Task<RentalDate[]> GetDates([Parent] Rental rental, IResolverContext context, [Service] ICompanyDbContextFactory factor) => context.GroupDataLoader<string, RentalDate>(async (keys, ct) =>
        {
            // Dates are matched to rentals through RecordId, not through a rental-id column.
            List<RentalDate> dates = await factor.CreateDbContext().RentalDates.Where(id => keys.Contains(id.RecordId)).ToListAsync(ct).ConfigureAwait(false);
            return dates.ToLookup(d => d.RecordId);
        }).LoadAsync(rental.Id);
    }
}
