/*
 * Holds code-generation settings: a disable switch plus separate settings for companies and
 * individuals, both starting as new instances.
 */
namespace CalvaTra.Core.Modules.Contacts.CodeGeneration.Models
{
    public class CodeGenerationConfig
    {
        public bool Disabled { get; set; }
        public CodeGenerationConfigType Company { get; set; } = new CodeGenerationConfigType();
        public CodeGenerationConfigType Individual { get; set; } = new CodeGenerationConfigType();
    }
}
