/*
 * Holds which integration ids are currently enabled for one feature.
 */
using System.Collections.Generic;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services.Models
{
    public class
FeatureIntegrationConfig
    {
        public IEnumerable<string> IntegrationIds { get; set; }
    }
}
