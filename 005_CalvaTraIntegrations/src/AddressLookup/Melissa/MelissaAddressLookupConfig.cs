/*
 * Holds the API key setting for the Melissa address lookup integration.
 */
using CalvaTra.API;

namespace CalvaTra.Integrations.AddressLookup.Melissa
{
    public class MelissaAddressLookupConfig : IIntegrationConfig
    {
        public string ApiKey { get; set; }
    }
}
