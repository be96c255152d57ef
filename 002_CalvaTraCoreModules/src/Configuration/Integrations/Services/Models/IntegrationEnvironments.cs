using System.Collections.Generic;
using CalvaTra.Core.Modules.Configuration.Integrations.Models;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services.Models
{
    /// <summary>
    /// The stored configuration of an integration: its named environments, keyed by environment
    /// id, and the one in use.
    /// </summary>
    public class IntegrationEnvironments
    {
        public string EnabledEnvironment { get; set; }
        public Dictionary<string, IntegrationEnvironmentKey> Environments { get; set; } = new Dictionary<string, IntegrationEnvironmentKey>();
    }
}
