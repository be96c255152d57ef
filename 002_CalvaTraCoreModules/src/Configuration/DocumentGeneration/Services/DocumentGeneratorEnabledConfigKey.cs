/*
 * Addresses the stored enabled flag of one generator for one entity. Module and Key are fixed, the
 * entity id goes into Namespace and the generator id into Id.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    public class DocumentGeneratorEnabledConfigKey : BaseEquatableConfigKey
    {
        public override string Module => "document_generation";

        public override string Namespace { get; }

        public override string Key => "enabled";
        /// <summary>
        /// These aliases read the same fields as Namespace and Id, so lookups may use either pair.
        /// </summary>
        public string EntityId => Namespace;
        public string GeneratorId => Id;

        public DocumentGeneratorEnabledConfigKey(string entityId, string generatorId)
        {
            this.Id = generatorId;
            this.Namespace = entityId;
        }
    }

}
