/*
 * Exposes two GraphQL mutations for search indexing. The field update turns dotted field paths
 * into a nested SearchConfig tree and compares it with the company's stored configuration, or the
 * entity's default one. Only when they differ does it save the new tree and trigger a reindex. It
 * then returns the entity's current field list. The clear mutation passes a company ID on to the
 * clear service's queue clearing.
 */
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services;
using CalvaTra.WebServer.Modules.Configuration.Search.Inputs;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Configuration.Search
{
    [ExtendObjectType(OperationTypeNames.Mutation)]
    public class SearchIndexMutations
    {
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<IEnumerable<SearchIndexField>> SearchIndexFieldsUpdate([Service] SearchIndexInfoService infoService,
            [Service] SearchIndexConfigurationService configurationService, [Service] SearchIndexRefresher refresher,
            SearchIndexFieldsUpdateInput input)
        {
            var configKey = new SearchIndexConfigKey(input.EntityId);

            // Falls back to the entity's default configuration when this company has none stored,
            // so a first edit is compared against the defaults.
            var oldConfig = await configurationService.GetConfigurationValueAsync(configKey, companyId: input.CompanyId) ?? 
                            infoService.GetDefaultConfig(input.EntityId);

            var newConfig = new SearchConfig();

            // Each segment but the last walks into a child config, creating it if needed, and the
            // last segment is added to that node's Fields. For example, "a.b.c" ends with c in
            // Children[a].Children[b].Fields. The Contains checks make duplicate paths harmless,
            // and sorting case-insensitively fixes the insertion order whatever order the input
            // arrives in.
            foreach (var field in input.Fields.OrderBy(f => f.ToLowerInvariant()))
            {
                var split = field.Split('.');

                var current = newConfig;

                for (int i = 0; i < split.Length; i++)
                {
                    var normal = split[i];

                    if (i + 1 == split.Length)
                    {
                        if (!current.Fields.Contains(normal))
                            current.Fields.Add(normal);
                        
                        break;
                    }

                    if (!current.Children.ContainsKey(normal))
                        current.Children.Add(normal, new SearchConfig());

                    current = current.Children[normal];
                }
            }

            // When nothing changed, the save and the costly reindex are both skipped.
            if (SearchIndexInfoService.ConfigIsDifferent(oldConfig, newConfig))
            {
                await configurationService.SetConfigurationValueAsync(configKey, newConfig,
                    companyId: input.CompanyId);

                await refresher.Reindex(input.CompanyId, input.EntityId);
            }

            var fields = await infoService.Fields(input.EntityId, input.CompanyId);

            return fields;
        }

        [Authorize(Policy = "SystemAdmin")]
        public Task<bool> SearchIndexClear([Service] SearchIndexClearService service, string companyId)
        {
            return service.ClearQueue(companyId);
        }
    }
}
