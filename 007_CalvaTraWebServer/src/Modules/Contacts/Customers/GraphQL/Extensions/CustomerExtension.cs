using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using Location = CalvaTra.DataModels.Contacts.Location;
using CalvaTra.WebServer.Modules.Contacts.CustomerTypes.GraphQL.DataLoaders;
using CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.DataLoaders;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.DataLoaders;
using GreenDonut;
using HotChocolate;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Extensions
{
    /// <summary>
    /// Adds resolved relation fields to the Customer GraphQL type.
    /// </summary>
    [ExtendObjectType(typeof(Customer))]
    public class CustomerExtension
    {
        public Task<Location[]> GetLocations([Parent] Customer customer, IResolverContext context,
            [Service] ICompanyDbContextFactory factory)
        {
            // All customers resolved in one request share one query; a customer with no
            // locations gets an empty array.
            return context.GroupDataLoader<string, Location>(async (keys, ct) =>
            {
                var locations = await factory.CreateDbContext().Locations
                    .Where(l => keys.Contains(l.CustomerId))
                    .ToListAsync(ct);

                return locations.ToLookup(t => t.CustomerId);
            }, "CustomerLocations").LoadAsync(customer.Id);
        }

        public async Task<ZipCode> GetZipCode([Parent] Customer customer, ZipCodeByIdDataLoader loader)
        {
            // A zip code already loaded on the entity wins; a blank id gives null without a lookup.
            return customer.ZipCode
                ?? (string.IsNullOrWhiteSpace(customer.ZipCodeId) ? null : await loader.LoadAsync(customer.ZipCodeId));
        }

        public async Task<Name> GetShipToName([Parent] Customer customer, NameByIdDataLoader loader)
        {
            return string.IsNullOrWhiteSpace(customer.ShipToNameId)
                ? null
                : await loader.LoadAsync(customer.ShipToNameId);
        }

        public async Task<CustomerType> GetCustomerType([Parent] Customer customer, CustomerTypeByIdDataLoader loader)
        {
            return string.IsNullOrWhiteSpace(customer.CustomerTypeId)
                ? null
                : await loader.LoadAsync(customer.CustomerTypeId);
        }

        public Task<CustomerPosted> GetCustomerPosted([Parent] Customer customer, IResolverContext context,
            [Service] ICompanyDbContextFactory factory)
        {
            // The posting row shares its id with the customer; a customer without one resolves to null.
            return context.BatchDataLoader<string, CustomerPosted>(async (keys, ct) =>
            {
                var posted = await factory.CreateDbContext().CustomerPosted
                    .Where(p => keys.Contains(p.Id))
                    .ToListAsync(ct);

                return posted.ToDictionary(p => p.Id);
            }).LoadAsync(customer.Id);
        }
    }
}
