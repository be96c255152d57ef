/*
 * Three settable text properties: an id, a name and an integration id.
 */
namespace CalvaTra.Core.Modules.Configuration.Integrations.Services.Models
{
    public class IntegrationEnvironment
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IntegrationId { get; set; }
    }
}
