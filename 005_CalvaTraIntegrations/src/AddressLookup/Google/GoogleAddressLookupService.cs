/*
 * Geocodes an address through the Google Maps geocoding JSON endpoint using the configured API
 * key. The response is deserialized into GoogleGeocodeResponse, and only the first result is
 * turned into a lookup address. Fields are picked from its address components by Google type tag,
 * and coordinates come from its geometry. The Google place id is kept as the verification
 * reference, so the result can later be traced to Google.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using CalvaTra.API;
using CalvaTra.API.AddressLookup;
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Contacts;

using Newtonsoft.Json;

using Address = CalvaTra.DataModels.Addresses.Lookup.Address;

namespace CalvaTra.Integrations.AddressLookup.Google
{
    public class GoogleAddressLookupService : IAddressLookupService
    {
        public static IFeatureDescriptor FeatureDescriptor => IAddressLookupService.FeatureDescriptor;
        public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
            "google",
            "Google Address Lookup",
            "Provides access to the Google Maps APIs for verifying and geocoding addresses.",
            "/images/integrations/google_maps.png",
            typeof(GoogleAddressLookupConfig),
            typeof(GoogleAddressLookupService),
            null,
            false
        );

        public GoogleAddressLookupConfig Configuration { get; }
        public GoogleAddressLookupService(GoogleAddressLookupConfig config) => Configuration = config;

        public async Task<Address> GetLocationAsync(string? address = null, DataModels.Addresses.Address? parsed = null)
        {
            // The address text comes from Helpers.ResolveAddress, built from either the raw string
            // or the parsed address. The configured key is sent as the key query parameter.
            var req = (HttpWebRequest)WebRequest.Create(IntegrationServers.Url($"https://maps.googleapis.com/maps/api/geocode/json?address={Helpers.ResolveAddress(address, parsed)}&key={Configuration.ApiKey}"));

            // HttpWebRequest throws a WebException for non-success HTTP statuses, so those never
            // reach the JSON handling below.
            using var res = (HttpWebResponse)await req.GetResponseAsync();
            using (var s = res.GetResponseStream())
            {
                using var sr = new StreamReader(s);
                var response = JsonConvert.DeserializeObject<GoogleGeocodeResponse>(await sr.ReadToEndAsync());

                // Deserialization returns null when the body holds no JSON object. The message
                // points at the API key as the likely cause.
                if (response is null)
                {
                    throw new Exception("Google address search was not successful. Please verify that your API key is correct.");
                }

                if (response.Results.Count is 0)
                {
                    throw new Exception("Google address search did not return any results.");
                }

                // Only the first result is used; any others are ignored.
                var result = response.Results.First();
                return new Address
                {
                    HouseNumber = result.AddressComponents.FirstOrDefault(c => c.Types.Contains("street_number"))?.ShortName,
                    Street = result.AddressComponents.FirstOrDefault(c => c.Types.Contains("route"))?.ShortName,
                    Latitude = string.IsNullOrEmpty(result?.Geometry?.Location?.Lat) ? null : double.Parse(result.Geometry.Location.Lat, CultureInfo.InvariantCulture),
                    Longitude = string.IsNullOrEmpty(result?.Geometry?.Location?.Lng) ? null : double.Parse(result.Geometry.Location.Lng, CultureInfo.InvariantCulture),
                    PostalCode = new PostalCode
                    {
                        Code = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("postal_code"))?.ShortName,
                        City = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("locality"))?.ShortName,
                        Area = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("administrative_area_level_2"))?.ShortName,
                        State = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("administrative_area_level_1"))?.ShortName,
                        Country = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("country"))?.ShortName,
                    },
                    VerificationId = result?.PlaceId,
                    VerificationProvider = AddressLookupOptions.Google
                };
            }
        }
    }
}
