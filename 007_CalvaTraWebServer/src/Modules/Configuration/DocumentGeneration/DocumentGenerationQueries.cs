/*
 * GraphQL queries over document generation. Admins can list entities from the generator service
 * provider's entries, named by key and described by attribute, and can look up one entity or one
 * generator by id, getting null when nothing matches. Associates can ask whether an entity has an
 * enabled generator. Any authenticated user can list the documents for an entity's transaction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using HotChocolate;
using HotChocolate.Types;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services;
using HotChocolate.AspNetCore.Authorization;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.Models;
using CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Models;
using CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Services;

namespace CalvaTra.WebServer.Modules.Configuration.DocumentGeneration
{
    [ExtendObjectType(Name = "Query")]
    public class DocumentGenerationQueries
    {
        [Authorize(Policy = "CompanyAdmin")]
        public IEnumerable<DocumentGenerationEntity> DocumentGenerationEntities(
            [Service] DocumentGeneratorServiceProvider infoService)
        {
            return infoService.Select(i => new DocumentGenerationEntity(i.Key.Name, i.Value.Attribute.Description));
        }

        [Authorize(Policy = "CompanyAdmin")]
        public DocumentGenerationEntity? DocumentGenerationEntity(
            [Service] DocumentGeneratorServiceProvider infoService,
            string entityId)
        {
            // The filter compares entityId with the value's Entity.Name, while the returned id
            // comes from the entry key's Name. Only the first match is returned, or null if there
            // is none.
            return infoService.Where(i => i.Value.Entity.Name == entityId)
                .Select(i => new DocumentGenerationEntity(i.Key.Name, i.Value.Attribute.Description))
                .FirstOrDefault();
        }

        [Authorize(Policy = "CompanyAdmin")]
        public DocumentGeneratorDetails? DocumentGenerator([Service] DocumentGeneratorProvider provider,
            string entityId,
            string generatorId)
        {
            // This uses the same entity and generator id match as the mutations and returns null
            // when no generator matches.
            return provider.FirstOrDefault(g => g.EntityId == entityId && g.GeneratorId == generatorId);
        }

        [Authorize(Policy = "CompanyAssociate")]
        public Task<bool> DocumentGenerationHasGenerator([Service] DocumentGeneratorInfoService infoService,
            string entityId)
        {
            return infoService.AnyEnabled(entityId);
        }

        [Authorize()]
        public Task<IEnumerable<DocumentInfoResult>> DocumentGenerationListDocuments(
            [Service] DocumentGenerationService documentGenerationService, string entityId, string transactionId)
        {
            // The Authorize attribute here has no policy, so any authenticated caller reaches the
            // document service.
            return documentGenerationService.ListDocuments(entityId, transactionId);
        }
    }
}
