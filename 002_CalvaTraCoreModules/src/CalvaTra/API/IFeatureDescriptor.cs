namespace CalvaTra.API
{
    /// <summary>
    /// Describes a feature that integrations provide. AllowMultiple says whether several of its
    /// integrations may be enabled at once.
    /// </summary>
    public interface IFeatureDescriptor
    {
        string Id { get; }
        string Name { get; }
        string Description { get; }
        string Label { get; }
        bool AllowMultiple { get; }
    }
}
