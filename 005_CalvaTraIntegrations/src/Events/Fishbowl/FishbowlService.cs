/*
 * Declares Fishbowl as an event handler integration. The static descriptor gives its id, display
 * text, icon, config type and service type, and the constructor keeps the supplied FishbowlConfig;
 * no event handling is defined here.
 */
using CalvaTra.API;
using CalvaTra.API.Events;

namespace CalvaTra.Integrations.Events.Fishbowl
{
    public class FishbowlService : IEventHandlerService
    {
        /// <summary>
        /// Reuses the event handler feature declared on IEventHandlerService rather than declaring
        /// a feature of its own.
        /// </summary>
        public static IFeatureDescriptor FeatureDescriptor => IEventHandlerService.FeatureDescriptor;

        public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
                "fishbowl",
                "Fishbowl",
                "Connects SOLMEREN to Fishbowl for data sharing.",
                "/images/integrations/fishbowl.png",
                typeof(FishbowlConfig),
                typeof(FishbowlService)
            );

        internal FishbowlConfig Configuration { get; }

        public FishbowlService(FishbowlConfig config)
        {
            this.Configuration = config;
        }
    }
}
