/*
 * Google Maps implementation of the map service. The descriptor registers it under the id "google"
 * with GoogleMapsConfig as its settings, and the service's only job is to return the configured
 * API key.
 */
using CalvaTra.API;
using CalvaTra.API.Mapping;

namespace CalvaTra.Integrations.Mapping.GoogleMaps
{
    internal class GoogleMapsService : IMapService
    {
        /// <summary>
        /// Shares the map feature declared on IMapService, making this one option for that feature
        /// alongside UnsetMapService.
        /// </summary>
        public static IFeatureDescriptor FeatureDescriptor => IMapService.FeatureDescriptor;

        public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
                "google",
                "Google Maps",
                "Utilizes the Google Maps API to display maps.",
                "/images/integrations/google_maps.png",
                typeof(GoogleMapsConfig),
                typeof(GoogleMapsService)
            );

        /// <summary>
        /// Initializes a new <see cref="GoogleMapsService"/> using the provided Google Maps configuration.
        /// </summary>
        public GoogleMapsService(GoogleMapsConfig config)
        {
            this.Configuration = config;
        }

        private GoogleMapsConfig Configuration { get; }

        /// <inheritdoc/>
        public string GetApiKey()
        {
            // Returns the key as stored, with no check, so an unset key comes back null.
            return Configuration.ApiKey;
        }
    }
}
