using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using CalvaTra.DataModels.Salespeople;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Services
{
    /// <summary>
    /// Describes the salesperson entity to the search index ("search.salesperson_search_terms"):
    /// the fields that can be indexed with their titles, and how to load one salesperson for
    /// indexing. No child tables are indexed.
    /// </summary>
    internal class SalespersonSearchIndexConfigurationService : ISearchIndexConfigService
    {
        private readonly ICompanyDbContextFactory companyDbContextFactory;

        public SalespersonSearchIndexConfigurationService(ICompanyDbContextFactory companyDbContextFactory)
        {
            this.companyDbContextFactory = companyDbContextFactory;
        }

        public string EntityTableName => "salesperson";
        public string[] EntityChildTables => Array.Empty<string>();
        public string EntityFriendlyName => "Salesperson";

        /// <summary>
        /// The fields the earlier search trigger indexed. Every Getter casts its argument to
        /// Salesperson, so it must only be given what GetEntity returns.
        /// </summary>
        public Dictionary<string, FieldDefinition> FieldDefinitions => new FieldDefinition[]
        {
            new()
            {
                Id = "id",
                Title = "Salesperson ID",
                Getter = s => ((Salesperson)s).Id
            },
            new()
            {
                Id = "name",
                Title = "Name",
                Getter = s => ((Salesperson)s).Name
            },
            new()
            {
                Id = "phone",
                Title = "Phone",
                Getter = s => ((Salesperson)s).Phone
            },
            new()
            {
                Id = "extension",
                Title = "Extension",
                Getter = s => ((Salesperson)s).Extension
            }
        }.ToDictionary(d => d.Id);

        /// <summary>
        /// Loads the salesperson untracked; null when no salesperson has the entity id.
        /// </summary>
        public async Task<object> GetEntity(SearchIndexRefreshData data, SearchConfig config)
        {
            await using var context = companyDbContextFactory.CreateDbContextFromCompanyId(data.CompanyId);
            return await context.Salesperson
                .AsNoTracking()
                .FirstOrDefaultAsync(s => s.Id == data.EntityId);
        }

        /// <summary>
        /// The index id is the entity id exactly as it came in the refresh data.
        /// </summary>
        public object GetId(SearchIndexRefreshData data)
        {
            return data.EntityId;
        }
    }
}
