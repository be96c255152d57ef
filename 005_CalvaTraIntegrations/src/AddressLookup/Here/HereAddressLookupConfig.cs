/*
 * Holds the API key that HereAddressLookupService appends to each geocode request.
 */
using CalvaTra.API;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Http;

namespace CalvaTra.Integrations.AddressLookup.Here
{
    public class HereAddressLookupConfig : IIntegrationConfig
    {
        public string ApiKey { get; set; }
    }
}
