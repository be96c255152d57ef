/*
 * Address returned by a lookup: street parts, optional coordinates, a postal code, and the
 * provider that verified it along with that provider's id. VerificationProvider is a non-nullable
 * enum whose first member is None, so it reads None until it is set.
 */
using CalvaTra.API.AddressLookup;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.Addresses.Lookup
{
    public class Address
    {
        public string? HouseNumber { get; set; }
        public string? Street { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string? PostalExtension { get; set; }
        public PostalCode? PostalCode { get; set; }
        public string? VerificationId { get; set; }
        public AddressLookupOptions VerificationProvider { get; set; }
    }
}
