/*
 * Adds customer, employee, vendor and name fields to the GraphQL Location type. Each resolver
 * checks its foreign-key id first and returns null without querying when the id is null, empty or
 * whitespace; otherwise it asks a batching data loader, so many locations resolved in one request
 * share a single query per contact type.
 */
using System.Threading.Tasks;
using CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.DataLoaders;
using CalvaTra.WebServer.Modules.Contacts.Employees.GraphQL.DataLoaders;
using CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.DataLoaders;
using CalvaTra.WebServer.Modules.Contacts.Vendors.GraphQL.DataLoaders;
using CalvaTra.Core.Lib.Extensions;
using HotChocolate;
using HotChocolate.Types;
using CalvaTra.DataModels.Contacts;
using Location = CalvaTra.DataModels.Contacts.Location;

namespace CalvaTra.WebServer.Modules.Contacts.Locations.GraphQL.Extensions
{
    /// <summary>
    /// HotChocolate drops the Get prefix, so these methods appear as fields named customer,
    /// employee, vendor and name on Location.
    /// </summary>
    [ExtendObjectType(typeof(Location))]
    public class LocationExtension
    {
        public async Task<Customer?> GetCustomer(
            [Parent] Location location,
            CustomerByIdDataLoader loader)
                => location.CustomerId.IsNullOrWhitespace() ? null : await loader.LoadAsync(location.CustomerId);

        public async Task<Employee?> GetEmployee(
            [Parent] Location location,
            EmployeeByIdDataLoader loader)
                => location.EmployeeId.IsNullOrWhitespace() ? null : await loader.LoadAsync(location.EmployeeId);

        public async Task<Vendor?> GetVendor(
            [Parent] Location location,
            VendorByIdDataLoader loader)
                => location.VendorId.IsNullOrWhitespace() ? null : await loader.LoadAsync(location.VendorId);

        public async Task<Name?> GetName(
            [Parent] Location location,
            NameByIdDataLoader loader)
                => location.NameId.IsNullOrWhitespace() ? null : await loader.LoadAsync(location.NameId);
    }
}
