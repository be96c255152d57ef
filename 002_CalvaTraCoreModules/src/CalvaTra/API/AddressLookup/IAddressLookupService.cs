using System.Threading.Tasks;

namespace CalvaTra.API.AddressLookup
{
    /// <summary>
    /// Verifies and geocodes an address, given as text or as a parsed address.
    /// </summary>
    public interface IAddressLookupService
    {
        static IFeatureDescriptor FeatureDescriptor => new FeatureDescriptor(
            "address_lookup",
            "Address Lookup",
            "Verify and geocode addresses.",
            "Address Lookup",
            false
        );

        Task<CalvaTra.DataModels.Addresses.Lookup.Address> GetLocationAsync(string address = null, CalvaTra.DataModels.Addresses.Address parsed = null);
    }
}
