/*
 * Pairs a name, empty by default, with an optional untyped configuration object.
 */
namespace CalvaTra.Core.Modules.Configuration.Integrations.Models
{
    public class IntegrationEnvironmentKey
    {
        public string Name { get; set; } = string.Empty;
        public object? Config { get; set; }
    }
}
