using CalvaTra.API;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace CalvaTra.Integrations
{
    /// <summary>
    /// Contains information used in to instantiate an integration.
    /// </summary>
    public class IntegrationDescriptor : IIntegrationDescriptor
    {
        /// <summary>
        /// Constructor that stores all information in this descriptor.
        /// </summary>
        /// <param name="id">The integration identifier.</param>
        /// <param name="name">The integration name.</param>
        /// <param name="description">The integration description.</param>
        public IntegrationDescriptor(string id, string name, string description, string icon, Type configType, Type type, Action<IServiceCollection> startup = null, bool isDefault = false)
        {
            // configType is the settings class and type is the service class. startup optionally
            // registers extra services, and isDefault marks the fallback used until an integration
            // is selected. Startup is the only settable member.
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.Icon = icon;
            this.Type = type;
            this.ConfigurationType = configType;
            this.IsDefault = isDefault;
            this.Startup = startup;
        }

        /// <inheritdoc/>
        public string Id { get; }

        /// <inheritdoc/>
        public string Name { get; }

        /// <inheritdoc/>
        public string Description { get; }

        /// <inheritdoc/>
        public string Icon { get; }

        /// <inheritdoc/>
        public Type ConfigurationType { get; }

        /// <inheritdoc/>
        public Type Type { get; }

        /// <inheritdoc/>
        public Action<IServiceCollection> Startup { get; set; }

        /// <inheritdoc/>
        public bool IsDefault { get; }
    }
}
