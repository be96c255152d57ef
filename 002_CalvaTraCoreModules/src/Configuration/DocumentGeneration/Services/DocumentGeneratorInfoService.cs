/*
 * Reports which document generators are enabled and which configuration fields they expose.
 * Generator metadata comes from the singleton DocumentGeneratorProvider, and stored values come
 * from the enabled-flag and configuration services. Where no enabled flag is stored, a generator's
 * DefaultEnabled applies instead. Fields are found by reflecting over each generator's
 * configuration type and pairing every property with its stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Configuration;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.Models;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    public class DocumentGeneratorInfoService
    {
        private readonly DocumentGeneratorEnabledConfigService enabledConfigService;
        private readonly DocumentGeneratorConfigurationService configurationService;
        private readonly DocumentGeneratorProvider documentGeneratorProvider;

        public DocumentGeneratorInfoService(DocumentGeneratorEnabledConfigService enabledConfigService, DocumentGeneratorConfigurationService configurationService, DocumentGeneratorProvider documentGeneratorProvider)
        {
            this.enabledConfigService = enabledConfigService;
            this.configurationService = configurationService;
            this.documentGeneratorProvider = documentGeneratorProvider;
        }

        /// <summary>
        /// Example: generator A is stored as false, and generator B is default-enabled with no
        /// stored entry. The first check fails, B's key is not among result.Keys, so the method
        /// returns true. Except compares keys by equality, so a stored key must equal the
        /// provider's key for the same generator.
        /// </summary>
        public async Task<bool> AnyEnabled(string entityId)
        {
            var searchKeys = documentGeneratorProvider.Where(d => d.EntityId == entityId).Select(d => d.EnabledKey).ToList();
            var result = await enabledConfigService.GetConfigurationValuesAsync(searchKeys);
            // An explicitly stored true decides the answer at once.
            if (result.Any(v => v.Value))
                return true;
            // since status is always false when the entry has not been created, we need to search the rest of the keys
            return documentGeneratorProvider.Where(dg => dg.DefaultEnabled && dg.EntityId == entityId)
                .Select(dg => dg.EnabledKey)
                .ToList()
                .Except(result.Keys).Any();
        }

        /// <summary>
        /// Each requested detail gets its stored flag, or the provider's DefaultEnabled when
        /// nothing is stored. The lookup keys are built fresh from the details, so TryGetValue
        /// depends on key equality and not on reference identity.
        /// </summary>
        public async Task<Dictionary<DocumentGeneratorDetails, bool>> AreEnabled(IList<DocumentGeneratorDetails> details)
        {
            var keyList = details.Select(d => new DocumentGeneratorEnabledConfigKey(d.EntityId, d.GeneratorId)).ToList();
            var result = await enabledConfigService.GetConfigurationValuesAsync(keyList);
            var dictionary = new Dictionary<DocumentGeneratorDetails, bool>();
            foreach (var key in keyList)
            {
                // If two details share an EntityId and GeneratorId, First returns the same detail
                // for both, and the second Add throws.
                var detail = details.First(d => d.EntityId == key.EntityId && d.GeneratorId == key.GeneratorId);
                if (result.TryGetValue(key, out var value))
                {
                    dictionary.Add(detail, value);
                }
                else
                {
                    // Throws InvalidOperationException if the provider has no generator with this
                    // entity and id.
                    var providerDetail = documentGeneratorProvider.First(dg => dg.EntityId == key.Namespace && dg.GeneratorId == key.Id);
                    dictionary.Add(detail, providerDetail.DefaultEnabled);
                }
        
            }

            return dictionary;
        }

        /// <summary>
        /// Only details that have a ConfigurationKey appear in the result, and the method returns
        /// an empty dictionary without a database call when none do.
        /// </summary>
        public async Task<Dictionary<DocumentGeneratorDetails, IEnumerable<DocumentGeneratorField>>> Fields(IList<DocumentGeneratorDetails> details)
        {
            var generatorConfigurations = details.Where(d => d.ConfigurationKey != null).Select(d => d.ConfigurationKey).ToList();
            var result = new Dictionary<DocumentGeneratorDetails, IEnumerable<DocumentGeneratorField>>();
            if (!generatorConfigurations.Any())
            {
                return result;
            }

            var searchResult = await configurationService.GetConfigurationValuesAsync(generatorConfigurations);
            
            foreach (var d in details)
            {
                if (d.ConfigurationKey != null)
                {

                    var key = d.ConfigurationKey;
                    // When nothing is stored, detailConfig stays null and the null-conditional
                    // below makes each Value null. Stored values are read through a dynamic
                    // indexer keyed by the snake-cased property name.
                    searchResult.TryGetValue(key, out var detailConfig);
                    // The Select is deferred, so reflection and value lookup run when the caller
                    // enumerates. Each closure captures its own detailConfig.
                    result.Add(d,d.attribute.ConfigurationType.GetProperties().Select(f =>
                    {
                        // Nullable<T> is unwrapped so that an int? property reports "Int32". Enums
                        // are reported as "string", with their snake-cased names as
                        // AvailableValues.
                        var type = f.PropertyType.IsGenericType && f.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>)
                            ? Nullable.GetUnderlyingType(f.PropertyType)
                            : f.PropertyType;
                        return new DocumentGeneratorField
                        {
                            Field = f.Name.ToSnakeCase(),
                            Type = type.IsEnum ? "string" : type.Name,
                            Value = ((dynamic)detailConfig)?[f.Name.ToSnakeCase()],
                            AvailableValues = type.IsEnum ? Enum.GetNames(type).Select(n => n.ToSnakeCase()).ToArray() : Array.Empty<string>()
                        };
                    }));
                }
            }

            return result;

        }
    }
}
