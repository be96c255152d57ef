/*
 * Geocodes a free-form or parsed address through the Here search API, and exposes a GraphQL query
 * that reads Here account usage. HereAddressLookupService gets its HereAddressLookupConfig through
 * the constructor and uses that key on every lookup. It maps the first returned item into the
 * shared lookup Address, with HereMapsResult and HereMapsPosition as the targets for deserializing
 * the reply. HereMapsQueries makes two calls in order: it first signs an OAuth client-credentials
 * request with HMAC-SHA256 to get a bearer token, then uses that token to fetch one month of
 * usage. The private helpers supply the nonce, the timestamp and the signature for the first call.
 */
using CalvaTra.API;
using CalvaTra.API.AddressLookup;
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Addresses.Lookup;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Address = CalvaTra.DataModels.Addresses.Lookup.Address;

namespace CalvaTra.Integrations.AddressLookup.Here
{
    public class HereAddressLookupService : IAddressLookupService
    {
        /// <summary>
        /// Reuses the address lookup interface's feature descriptor, so this provider is registered
        /// under the same feature as the Melissa service.
        /// </summary>
        public static IFeatureDescriptor FeatureDescriptor => IAddressLookupService.FeatureDescriptor;
        public static IIntegrationDescriptor IntegrationDescriptor
        {
            // Builds a new descriptor on each read, tying the "here" identifier to the config type
            // the constructor needs and to this service type.
            get => new IntegrationDescriptor(
                "here",
                "Here Address Lookup",
                "Provides access to the Here Maps APIs for verifying and geocoding addresses.",
                "/images/integrations/here.png",
                typeof(HereAddressLookupConfig),
                typeof(HereAddressLookupService)
            );
        }

        public HereAddressLookupService(HereAddressLookupConfig config)
        {
            Configuration = config;
        }

        public HereAddressLookupConfig Configuration { get; set; }

        public async Task<Address> GetLocationAsync(string address = null, DataModels.Addresses.Address parsed = null)
        {
            // The resolved address is URL-encoded so that spaces and commas survive in the query
            // string, while the key is appended exactly as configured.
            var requestUrl = "https://discover.search.hereapi.com/v1/geocode?q=" + HttpUtility.UrlEncode(Helpers.ResolveAddress(address, parsed)) + "&apiKey=" + Configuration.ApiKey;
            var request = (HttpWebRequest)WebRequest.Create(IntegrationServers.Url(requestUrl));

            using var response = (HttpWebResponse)await request.GetResponseAsync();
            using var stream = response.GetResponseStream();
            using var reader = new StreamReader(stream);

            var searchResult = JsonConvert.DeserializeObject<HereMapsResult>(await reader.ReadToEndAsync());

            if (searchResult == null)
                throw new Exception("Here address search was not successful. Please verify that your API key is correct.");

            // If the JSON has no items field, Items keeps its empty default, so this throws the
            // no-results error rather than a null reference.
            if (searchResult.Items.Length == 0)
                throw new Exception("Here address search did not return any results.");

            var first = searchResult.Items.First();
            // Splits a ZIP+4 style code. "12345-6789" gives Code "12345" and extension "6789",
            // "12345" gives a null extension, and a missing code gives an empty Code.
            var zips = (first?.Address?.Postalcode ?? "").Split("-");

            // Only the first item is mapped, and any further candidates in the reply are ignored.
            var result = new Address
            {
                Street = first?.Address?.Street,
                HouseNumber = first?.Address?.HouseNumber,
                Latitude = first?.Position?.Lat!,
                Longitude = first?.Position?.Lng!,
                PostalExtension = zips.Length > 1 ? zips[1] : null,
                PostalCode = new DataModels.Contacts.PostalCode
                {
                    Code = zips.First(),
                    City = first?.Address?.City,
                    Area = first?.Address?.County,
                    State = first?.Address?.StateCode,
                    Country = first?.Address?.CountryCode,
                },
                VerificationId = first?.Id,
                VerificationProvider = AddressLookupOptions.Here
            };

            return result;
        }
    }

    public class HereMapsResult
    {
        public HereMapsItem[] Items { get; set; } = Array.Empty<HereMapsItem>();
    }

    public class HereMapsPosition
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    /// <summary>
    /// HotChocolate merges this class into the schema's Query type, so HereMapsUsage becomes a
    /// query field and IConfiguration is injected from the service container.
    /// </summary>
    [ExtendObjectType("Query")]
    public class HereMapsQueries
    {
        [GraphQLDescription("Retrieves billing information from a Here Platforms account.")]
        public async Task<Integrations.Here.Models.HereMapsUsage> HereMapsUsage(string companyId, [Service] IConfiguration config)
        {
            string realm = "organization-id";

            // Generates a new nonce for OAuth authrorization
            string nonce = GetNonce();

            // Generates a timestamp for OAuth authorization
            string timestamp = GetTimeStamp();

            string consumerKey = "";  // Access Key Id
            string consumerSecret = "";  // Access Key Secret

            // Here OAuth uses grant_type client_credentials
            string grantType = "client_credentials";

            // Authentication URL
            string url = "https://account.api.here.com/oauth2/token";

            // Here OAuth uses the standard Oauth1 parameter names with the addition of grant_type
            // Here OAuth custom parameter is oauth_version
            string str = "grant_type=client_credentials"
                    + "&oauth_consumer_key=" + consumerKey
                    + "&oauth_nonce=" + nonce
                    + "&oauth_signature_method=" + "HMAC-SHA256"
                    + "&oauth_timestamp=" + timestamp
                    + "&oauth_version=" + "1.0";

            // Parameters should be sorted by their (URL-encoded) names and string should be constructed exactly as for a request to the resource server using HTTP GET.
            var paramsArray = str.Split('&').ToList();
            // No sort is actually done here, because the literal above already lists the names
            // alphabetically. A new parameter must be inserted at its sorted position.
            var paramsEncoded = new List<String>();

            foreach (var param in paramsArray)
            {
                // Each name=value pair is escaped as a whole, so "oauth_version=1.0" becomes
                // "oauth_version%3D1.0"; the value is the text after the first '=', trimmed.
                paramsEncoded.Add(Uri.EscapeDataString(param.Split('=')[0] + "=" + param.Split('=')[1].Trim()));
            }

            // Joining with the escaped separator "%26" gives the doubly encoded parameter block
            // that the signature base string below is built from.
            var paramsSorted = string.Join(Uri.EscapeDataString("&"), paramsEncoded.ToArray());

            // Generate Oauth signature
            var signature = CreateToken("POST" + "&" + Uri.EscapeDataString(url) + "&" + paramsSorted, Uri.EscapeDataString(consumerSecret) + "&");

            // Oauth Authorization header
            string header = "OAuth oauth_consumer_key=\"" + consumerKey + "\"," + "oauth_signature_method=\"HMAC-SHA256\"" + ","
                    + "oauth_timestamp=\"" + timestamp + "\"" + "," + "oauth_nonce=\"" + nonce + "\"" + "," + "oauth_version=\"1.0\""
                    + "," + "oauth_signature=\"" + Uri.EscapeDataString(signature) + "\"";


            // This client carries the signed header for the token request and is disposed in the
            // finally block whether that call or the usage call succeeds or throws.
            var httpMessageHandler = new HttpClient();

            try
            {
                httpMessageHandler.DefaultRequestHeaders.Add("Authorization", header);

                // The grant type is sent again as a form field in the body, while the
                // Authorization header carries the signed OAuth parameters.
                var responseAuthorization = await httpMessageHandler.PostAsync(IntegrationServers.Url(url), new StringContent(("grant_type" + "=") + Uri.EscapeDataString(grantType), Encoding.UTF8, "application/x-www-form-urlencoded"));
                var resultAuthorization = await responseAuthorization.Content.ReadAsStringAsync();

                var authorization = JsonConvert.DeserializeObject<Integrations.Here.Models.HereMapsAuthorization>(resultAuthorization);

                // Only a null deserialization is rejected here; access_token is then read from
                // whatever object came back.
                if (authorization == null)
                {
                    throw new Exception("Failed to authorize with Here Maps.");
                }

                // A second client sends the token as a Bearer header for the usage request.
                var client = new HttpClient { DefaultRequestHeaders = { { "Authorization", $"Bearer {authorization.access_token}" } } };

                var endDate = DateTime.Now;
                // The usage window runs from one month before the current local time up to now.
                var startDate = DateTime.Now.AddMonths(-1);
                var response = await client.GetAsync(IntegrationServers.Url($"https://usage.bam.api.here.com/v2/usage/realms/{realm}?startDate={startDate}&endDate={endDate}"));
                var result = await response.Content.ReadAsStringAsync();

                var bill = JsonConvert.DeserializeObject<Integrations.Here.Models.HereMapsUsage>(result);

                if (bill == null)
                {
                    throw new Exception("Error while parsing Here Maps response.");
                }

                return bill;
            } 
            finally
            {
                httpMessageHandler.Dispose();
            }
        }

        // reference: http://oauth.net/core/1.0a/#nonce
        private static string GetNonce()
        {
            // A Guid string is 36 characters of hex digits and hyphens, all of them unreserved, so
            // escaping leaves the nonce unchanged.
            return Guid.NewGuid().ToString();
        }

        // Sign message with the key and convert to base64
        private static string CreateToken(string message, string secret)
        {
            // A null secret becomes empty so that HMACSHA256 still receives a key.
            secret = secret ?? "";
            // The caller passes text that is already escaped apart from "POST&", so ASCII encoding
            // covers every character it holds.
            var encoding = new ASCIIEncoding();
            var keyByte = encoding.GetBytes(secret);
            var messageBytes = encoding.GetBytes(message);
            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                var hashmessage = hmacsha256.ComputeHash(messageBytes);
                // The 32-byte hash becomes 44 Base64 characters, which can include '+', '/' and
                // '='; that is why the caller escapes the signature before putting it in the
                // header.
                return Convert.ToBase64String(hashmessage);
            }
        }

        // reference: http://oauth.net/core/1.0a/#anchor13
        private static string GetTimeStamp()
        {
            // Counts the seconds since the Unix epoch in UTC, and Convert.ToInt64 rounds any
            // fractional part to a whole number.
            var timestamp = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
            return timestamp;
        }
    }
}
