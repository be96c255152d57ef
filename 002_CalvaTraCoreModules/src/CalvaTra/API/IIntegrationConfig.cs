namespace CalvaTra.API
{
    /// <summary>
    /// Marks the configuration class of an integration.
    /// </summary>
    public interface IIntegrationConfig
    {
    }
}
