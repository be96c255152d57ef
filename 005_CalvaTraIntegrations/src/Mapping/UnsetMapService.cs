using CalvaTra.API;
using CalvaTra.API.Mapping;

namespace CalvaTra.Integrations.Mapping
{
    /// <summary>
    /// Stubbed implementation of IMapService used until a mapping integration is selected.
    /// It provides no API key.
    /// </summary>
    internal class UnsetMapService : IMapService
    {
        public static IFeatureDescriptor FeatureDescriptor => IMapService.FeatureDescriptor;

        /// <summary>
        /// Empty id and texts, with string as the configuration type: it has no settings and is
        /// flagged as the default.
        /// </summary>
        public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
            "",
            "",
            "",
            "",
            typeof(string),
            typeof(UnsetMapService),
            isDefault: true
        );

        /// <inheritdoc/>
        public string GetApiKey() => null;
    }
}
