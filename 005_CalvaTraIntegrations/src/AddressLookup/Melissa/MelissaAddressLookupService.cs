/*
 * Geocodes an address through the Melissa address check API and maps the first result into the
 * shared lookup Address. The service gets its MelissaAddressLookupConfig through the constructor
 * and sends that key as the id parameter of a single GET request carrying the free-form address.
 * The JSON array it gets back is deserialized into MelissaSearch entries before mapping.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Addresses;
using CalvaTra.API;
using CalvaTra.API.AddressLookup;
using CalvaTra.DataModels.Contacts;
using System.Web;
using Address = CalvaTra.DataModels.Addresses.Lookup.Address;

namespace CalvaTra.Integrations.AddressLookup.Melissa
{
    public class MelissaAddressLookupService : IAddressLookupService
    {
        public static IFeatureDescriptor FeatureDescriptor => IAddressLookupService.FeatureDescriptor;
        public static IIntegrationDescriptor IntegrationDescriptor
        {
            // Registers under the "melissa" identifier, pairing the config type the constructor
            // takes with this service type.
            get => new IntegrationDescriptor(
                "melissa",
                "Melissa Address Lookup",
                "Provides access to the Melissa APIs for verifying and geocoding addresses.",
                "/images/integrations/melissa.png",
                typeof(MelissaAddressLookupConfig),
                typeof(MelissaAddressLookupService)
            );
        }

        public MelissaAddressLookupService(MelissaAddressLookupConfig config)
        {
            Configuration = config;
        }

        public MelissaAddressLookupConfig Configuration { get; set; }

        public async Task<Address> GetLocationAsync(string address = null, DataModels.Addresses.Address parsed = null)
        {
            // fmt=json asks for the JSON array that the deserializer below reads into
            // MelissaSearch entries.
            var requestUrl = "https://www.melissa.com/v2/lookups/addresscheck/address/?freeForm=" + HttpUtility.UrlEncode(Helpers.ResolveAddress(address, parsed)) + "&fmt=json&id=" + Configuration.ApiKey;
            var request = (HttpWebRequest)WebRequest.Create(IntegrationServers.Url(requestUrl));

            using var response = (HttpWebResponse)await request.GetResponseAsync();
            using var stream = response.GetResponseStream();
            using var reader = new StreamReader(stream);

            var searchResult = JsonConvert.DeserializeObject<MelissaSearch[]>(await reader.ReadToEndAsync());

            // A null reply and an empty array raise different messages, so a likely bad key can be
            // told apart from a search with no results.
            if (searchResult == null)
                throw new Exception("Melissa address search was not successful. Please verify that your API key is correct.");

            if (searchResult.Length == 0)
                throw new Exception("Melissa address search did not return any results.");

            var first = searchResult.First();

            // Coordinates arrive as strings. Null or empty gives null; otherwise invariant parsing
            // reads "40.75" with a dot on any server culture, and a non-numeric value throws
            // FormatException. Unlike the Here service, no postal extension is set, so Code keeps
            // whatever value Melissa returns.
            var result = new Address
            {
                Street = first.AddressStreetName,
                HouseNumber = first.AddressHouseNumber,
                Longitude = string.IsNullOrEmpty(first.Longitude) ? null : double.Parse(first.Longitude, CultureInfo.InvariantCulture),
                Latitude = string.IsNullOrEmpty(first.Latitude) ? null : double.Parse(first.Latitude, CultureInfo.InvariantCulture),
                PostalCode = new PostalCode
                {
                    Code = first.PostalCode,
                    City = first.City,
                    Area = first.CountyName,
                    State = first.State,
                    Country = first.CountryCode,
                },
                VerificationId = first.MelissaAddressKey,
                VerificationProvider = AddressLookupOptions.Melissa
            };

            return result;
        }
    }
}
