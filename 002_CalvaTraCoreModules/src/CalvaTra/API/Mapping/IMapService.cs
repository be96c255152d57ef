namespace CalvaTra.API.Mapping
{
    /// <summary>
    /// Gives the clients the key of the map service they show maps with; null when none is set.
    /// </summary>
    public interface IMapService
    {
        static IFeatureDescriptor FeatureDescriptor => new FeatureDescriptor(
            "mapping",
            "Mapping",
            "Show maps.",
            "Mapping",
            false
        );

        string GetApiKey();
    }
}
