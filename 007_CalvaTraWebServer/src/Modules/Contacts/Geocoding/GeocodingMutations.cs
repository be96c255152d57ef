/*
 * Exposes geocoding as GraphQL mutations restricted to the CompanyAdmin authorization policy. The
 * four single-record mutations pass the given id to GeocodingService and return the entity its
 * update method yields, so a client can select the refreshed fields in the same request. The four
 * bulk mutations await the service's all-records method for one contact type and then return true;
 * the boolean carries no other information. GeocodingService is resolved from the service
 * container on each call through the [Service] parameter, and the class keeps no state of its own.
 */
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.Geocoding;
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.Geocoding.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Subscriptions;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Contacts.Geocoding
{
    /// <summary>
    /// Merges these resolvers into the schema's root Mutation type instead of declaring a new type;
    /// HotChocolate names each field after its method.
    /// </summary>
    [ExtendObjectType("Mutation")]
    public class GeocodingMutations
    {
        [Authorize(Policy = "CompanyAdmin")]
        public Task<Customer> CustomerGeocode(
            string customerId,
           [Service] GeocodingService geocodingService)
            => geocodingService.UpdateCustomerGeocodesAsync(customerId);

        [Authorize(Policy = "CompanyAdmin")]
        public Task<Name> NameGeocode(
            string nameId,
           [Service] GeocodingService geocodingService)
            => geocodingService.UpdateNameGeocodesAsync(nameId);

        [Authorize(Policy = "CompanyAdmin")]
        public Task<Vendor> VendorGeocode(
            string vendorId,
           [Service] GeocodingService geocodingService)
            => geocodingService.UpdateVendorGeocodesAsync(vendorId);

        [Authorize(Policy = "CompanyAdmin")]
        public Task<Employee> EmployeeGeocode(
            string employeeId,
           [Service] GeocodingService geocodingService)
            => geocodingService.UpdateEmployeeGeocodesAsync(employeeId);


        /// <summary>
        /// True is returned only after the whole bulk update has been awaited; a failure inside the
        /// service surfaces as an exception, never as false.
        /// </summary>
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<bool> CustomersBulkGeocode(
           [Service] GeocodingService geocodingService)
        {
            await geocodingService.UpdateCustomerGeocodesAll();
            return true;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<bool> NamesBulkGeocode(
           [Service] GeocodingService geocodingService)
        {
            await geocodingService.UpdateNameGeocodesAll();
            return true;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<bool> VendorsBulkGeocode(
           [Service] GeocodingService geocodingService)
        {
            await geocodingService.UpdateVendorGeocodesAll();
            return true;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<bool> EmployeesBulkGeocode(
           [Service] GeocodingService geocodingService)
        {
            await geocodingService.UpdateEmployeesGeocodesAll();
            return true;
        }

    }
}
