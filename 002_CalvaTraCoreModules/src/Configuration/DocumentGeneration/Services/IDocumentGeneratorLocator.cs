namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    /// <summary>
    /// Finds the document generators of an entity.
    /// </summary>
    public interface IDocumentGeneratorLocator
    {
    }
}
