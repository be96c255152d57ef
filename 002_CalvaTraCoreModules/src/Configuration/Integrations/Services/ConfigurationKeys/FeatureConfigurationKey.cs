using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services.ConfigurationKeys
{
    /// <summary>
    /// The integrations enabled for one feature: module features, namespace = feature id, key
    /// integrations.
    /// </summary>
    public class FeatureConfigurationKey : BaseEquatableConfigKey
    {
        public override string Module => "features";

        public override string Namespace { get; }

        public override string Key => "integrations";

        public FeatureConfigurationKey(string featureId)
        {
            Namespace = featureId;
            Id = string.Empty;
        }
    }
}
