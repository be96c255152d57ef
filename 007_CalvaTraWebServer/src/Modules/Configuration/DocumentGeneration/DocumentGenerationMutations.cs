/*
 * GraphQL mutations for admins that change a document generator's settings for an entity. Both
 * find the generator by matching entity id and generator id in the injected provider, write
 * through the configuration services, and return the matched generator details. The toggle stores
 * only the enabled flag and returns null for an unknown pair. The update also stores parsed JSON
 * configuration and throws instead.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using HotChocolate;
using HotChocolate.Types;
using CalvaTra.Core.Lib.Exceptions;
using HotChocolate.AspNetCore.Authorization;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services;
using CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Inputs;
using CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Models;
using Newtonsoft.Json;

namespace CalvaTra.WebServer.Modules.Configuration.DocumentGeneration
{
    [ExtendObjectType(Name = "Mutation")]
    public class DocumentGenerationMutations
    {
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<DocumentGeneratorDetails?> DocumentGenerationGeneratorToggle(
            [Service] DocumentGeneratorEnabledConfigService enabledConfigService,
            [Service] DocumentGeneratorProvider provider, string entityId, string generatorId, bool enabled)
        {
            var generator = provider.FirstOrDefault(g => g.EntityId == entityId && g.GeneratorId == generatorId);

            // An unknown entity and generator pair returns null to the client rather than an
            // error, and nothing is written.
            if (generator == null)
            {
                return null;
            }

            // The key is built from the request ids, whereas the update mutation uses the
            // generator's own EnabledKey.
            var enabledKey = new DocumentGeneratorEnabledConfigKey(entityId, generatorId);
            await enabledConfigService.SetConfigurationValueAsync(enabledKey, enabled, true, null);
            return generator;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<DocumentGeneratorDetails?> DocumentGenerationGeneratorConfigUpdate(
            [Service] DocumentGeneratorConfigurationService configurationService,
            [Service] DocumentGeneratorEnabledConfigService enabledConfigService,
            [Service] DocumentGeneratorProvider provider,
            DocumentGeneratorConfigInput input)
        {
            var generator =
                provider.FirstOrDefault(g => g.EntityId == input.EntityId && g.GeneratorId == input.GeneratorId);

            if (generator == null)
            {
                // The missing generator is reported as an error whose id joins both parts: entity
                // inv with generator std gives inv.std.
                throw new NotFoundException("DocumentGenerator", $"{input.EntityId}.{input.GeneratorId}");
            }

            // With no target type, Json.NET returns a generic token tree, so any well-formed JSON
            // is accepted; a JSON null literal yields null and is rejected below.
            var configuration = JsonConvert.DeserializeObject(input.Configuration);
            if (configuration is null)
            {
                throw new Exception("Could not parse new configuration.");
            }
            // A generator without a configuration key only gets its enabled flag stored. The
            // configuration write runs first, so if it fails the enabled flag stays unchanged.
            if (generator.ConfigurationKey != null)
            {
                await configurationService.SetConfigurationValueAsync(generator.ConfigurationKey, configuration, false, null);
            }
            await enabledConfigService.SetConfigurationValueAsync(generator.EnabledKey, input.Enabled, true, null);
            return generator;
        }
        
    }
}
