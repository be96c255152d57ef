using System;
using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services.ConfigurationKeys
{
    /// <summary>
    /// The environments and their configurations of one integration: module integrations,
    /// namespace = feature id, id = integration id, key configuration.
    /// </summary>
    public class IntegrationConfigurationKey : BaseEquatableConfigKey, IConfigKey
    {
        public override string Module => "integrations";

        public override string Namespace { get; }

        public override string Key => "configuration";

        /// <summary>
        /// The CLR type the stored value is read back as.
        /// </summary>
        public Type Type { get; }

        public IntegrationConfigurationKey(string featureId, string integrationId, Type type)
        {
            Namespace = featureId;
            Id = integrationId;
            Type = type;
        }
    }
}
