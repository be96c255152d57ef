/*
 * Holds the Google Maps API key that GoogleMapsService hands out.
 */
using CalvaTra.API;
using CalvaTra.API.Mapping;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Integrations.Mapping.GoogleMaps
{
    public class GoogleMapsConfig : IIntegrationConfig
    {
        public string ApiKey { get; set; }
    }
}
