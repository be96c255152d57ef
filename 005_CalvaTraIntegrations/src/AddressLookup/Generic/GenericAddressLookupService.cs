/*
 * Builds a lookup address from an already parsed address with no outside call. The first
 * space-separated token of Line1 becomes the house number, the rest becomes the street, and the
 * zip code's fields are copied into the postal code.
 */
using System.Linq;
using System.Threading.Tasks;

using CalvaTra.API;
using CalvaTra.API.AddressLookup;

using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Contacts;

using Address = CalvaTra.DataModels.Addresses.Lookup.Address;

namespace CalvaTra.Integrations.AddressLookup.Generic
{
    public class GenericAddressLookupService : IAddressLookupService
    {
        public static IFeatureDescriptor FeatureDescriptor => IAddressLookupService.FeatureDescriptor;
        public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
            "generic",
            "Generic Address Lookup",
            "Simply returns the address in a formatted string.",
            null,
            typeof(object),
            typeof(GenericAddressLookupService),
            null,
            true
        );

        public async Task<Address> GetLocationAsync(string? address = null, DataModels.Addresses.Address? parsed = null)
        {
            // With no parsed address, the split gives a single empty token. That yields an empty
            // house number and an empty street rather than an error.
            var lines = (parsed?.Line1 ?? "").Split(" ");

            return new Address
            {
                HouseNumber = lines.First(),
                Street = string.Join(" ", lines[1..lines.Length]),
                PostalCode = new PostalCode
                {
                    Code = parsed?.ZipCode.Id,
                    City = parsed?.ZipCode.City,
                    Country = parsed?.ZipCode.Country,
                    Area = parsed?.ZipCode.County,
                    State = parsed?.ZipCode.State
                }
            };
        }
    }
}
