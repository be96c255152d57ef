namespace CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Models
{
    /// <summary>
    /// An entity documents are generated for, known by the name of its type.
    /// </summary>
    public record DocumentGenerationEntity(string Id, string? Description);
}
