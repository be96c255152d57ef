namespace CalvaTra.API
{
    /// <summary>
    /// Marks an integration that runs as a hosted service.
    /// </summary>
    public interface IHostedService
    {
    }
}
