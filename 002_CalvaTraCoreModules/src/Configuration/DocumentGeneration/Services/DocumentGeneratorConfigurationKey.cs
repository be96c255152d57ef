/*
 * Addresses the stored configuration of one document generator. Module and Key are fixed,
 * Namespace is the entity name and Id is the generator id. It also carries the Type that is passed
 * in when the value is read.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Configuration;
using System;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    public class DocumentGeneratorConfigurationKey : BaseEquatableConfigKey
    {
        public override string Module => "document_generation";

        public override string Namespace { get; }

        public override string Key => "configuration";

        public Type Type { get; }

        public DocumentGeneratorConfigurationKey(string entityName, string generatorId, Type type)
        {
            Namespace = entityName;
            this.Id = generatorId;
            this.Type = type;
        }
    }
}
