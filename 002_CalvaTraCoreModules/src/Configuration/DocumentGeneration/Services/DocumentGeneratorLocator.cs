/*
 * Class implementing IDocumentGeneratorLocator, the lookup of an entity's document generators.
 */
namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    public class DocumentGeneratorLocator : IDocumentGeneratorLocator
    {
    }
}
