/*
 * Holds the API key the Google address lookup integration is configured with.
 */
using CalvaTra.API;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Http;

namespace CalvaTra.Integrations.AddressLookup.Google
{
    public class GoogleAddressLookupConfig : IIntegrationConfig
    {
        public string ApiKey { get; set; }
    }
}
