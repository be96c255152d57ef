using System;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.DocumentGenerationAttributes;
using HotChocolate;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    /// <summary>
    /// One document generator: its class, the IDocumentGenerator interface it is registered as and
    /// its marker attribute. The entity id is the name of the interface's entity type.
    /// </summary>
    public record DocumentGeneratorDetails(
        [property: GraphQLIgnore] Type documentGenerator,
        [property: GraphQLIgnore] Type interfaceType,
        [property: GraphQLIgnore] DocumentGeneratorAttribute attribute)
    {
        public string EntityId => interfaceType.GetGenericArguments()[0].Name;

        public string GeneratorId => attribute.Id;

        public bool DefaultEnabled => attribute.DefaultEnabled;

        [GraphQLIgnore]
        public DocumentGeneratorEnabledConfigKey EnabledKey => new DocumentGeneratorEnabledConfigKey(EntityId, GeneratorId);

        /// <summary>
        /// Null for a generator that takes no configuration.
        /// </summary>
        [GraphQLIgnore]
        public DocumentGeneratorConfigurationKey ConfigurationKey => attribute.ConfigurationType == null
            ? null
            : new DocumentGeneratorConfigurationKey(EntityId, GeneratorId, attribute.ConfigurationType);
    }
}
