using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalvaTra.API;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.ConfigurationKeys;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonSerializerSettings = CalvaTra.Core.Configuration.JsonSerializerSettings;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services.Models
{
    /// <summary>
    /// One integration of a feature as the administration shows it.
    /// </summary>
    public class Integration
    {
        private readonly IIntegrationDescriptor descriptor;

        public Integration(IIntegrationDescriptor descriptor, string featureId)
        {
            this.descriptor = descriptor;
            FeatureId = featureId;
        }

        public string Id => descriptor.Id;
        public string Name => descriptor.Name;
        public string Description => descriptor.Description;
        public string Icon => descriptor.Icon;
        public bool IsDefault => descriptor.IsDefault;
        public string FeatureId { get; }

        /// <summary>
        /// Where the integration's environments are stored.
        /// </summary>
        public IntegrationConfigurationKey ConfigurationKey => new IntegrationConfigurationKey(FeatureId, Id, typeof(IntegrationEnvironments));

        /// <summary>
        /// Lists every property of the integration's configuration type with its value in the
        /// given configuration (an environment's configuration, or the stored environments, of which
        /// the enabled one is read), read by its snake_case name; a null configuration gives null
        /// values.
        /// Enums are reported as string with their snake_case names as allowed values.
        /// </summary>
        public IEnumerable<IntegrationConfigField> Fields(object configuration)
        {
            var values = configuration == null
                ? null
                : configuration as JObject ?? JObject.FromObject(configuration, JsonSerializer.Create(JsonSerializerSettings.Settings));

            // The stored environments of the integration give the configuration of the enabled one.
            if (values?["environments"] is JObject environments && values["enabled_environment"] is JValue enabled)
            {
                values = environments[enabled.ToString()]?["config"] as JObject;
            }

            return descriptor.ConfigurationType.GetProperties().Select(p =>
            {
                var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                var field = p.Name.ToSnakeCase();
                var value = values?[field];

                return new IntegrationConfigField
                {
                    Field = field,
                    Type = type.IsEnum ? "string" : type.Name,
                    Value = value is JValue v ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : value?.ToString(Formatting.None),
                    AvailableValues = type.IsEnum ? Enum.GetNames(type).Select(n => n.ToSnakeCase()).ToArray() : Array.Empty<string>()
                };
            }).ToList();
        }
    }
}
