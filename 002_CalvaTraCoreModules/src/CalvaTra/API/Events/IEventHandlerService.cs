namespace CalvaTra.API.Events
{
    /// <summary>
    /// An outside system that is told of the program's events.
    /// </summary>
    public interface IEventHandlerService
    {
        static IFeatureDescriptor FeatureDescriptor => new FeatureDescriptor(
            "events",
            "Events",
            "Share data with other systems as it changes.",
            "Events",
            true
        );
    }
}
