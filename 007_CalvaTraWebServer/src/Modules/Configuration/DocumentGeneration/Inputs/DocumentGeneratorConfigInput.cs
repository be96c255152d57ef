/*
 * GraphQL input holding a generator's id pair, its enabled flag and its configuration as raw JSON
 * text.
 */
namespace CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Inputs
{
    public class DocumentGeneratorConfigInput
    {
        public string EntityId { get; set; }
        public string GeneratorId { get; set; }
        public bool Enabled { get; set; }
        public string Configuration { get; set; }
    }
}
