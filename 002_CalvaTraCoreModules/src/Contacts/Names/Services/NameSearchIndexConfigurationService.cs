/*
 * Describes how name records are fed into the search index. Given refresh data, it loads one name
 * with its zip code from the company's database and exposes a fixed set of field definitions. Each
 * definition reads a value from the loaded entity by casting it to Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Contacts.Names.Services
{
    internal class NameSearchIndexConfigurationService : ISearchIndexConfigService
    {
        private readonly ICompanyDbContextFactory dbContextFactory;

        public NameSearchIndexConfigurationService(ICompanyDbContextFactory dbContextFactory)
        {
            this.dbContextFactory = dbContextFactory;
        }
        
        /// <summary>
        /// The table name is "name" and there are no child tables.
        /// </summary>
        public string EntityTableName => "name";
        public string[] EntityChildTables => Array.Empty<string>();
        public string EntityFriendlyName => "Name";

        /// <summary>
        /// Opens a context for the company in the refresh data and loads the name whose id matches
        /// the entity id. It includes the zip code so the city, state, county and country getters
        /// have data. It returns null when no name matches.
        /// </summary>
        public async Task<object> GetEntity(SearchIndexRefreshData data, SearchConfig config)
        {
            return await dbContextFactory.CreateDbContextFromCompanyId(data.CompanyId).Name
                .Include(n => n.ZipCode)
                .AsNoTracking()
                .FirstOrDefaultAsync(n => n.Id == data.EntityId);
        }

        /// <summary>
        /// The search id is the entity id from the refresh data, unchanged.
        /// </summary>
        public object GetId(SearchIndexRefreshData data)
        {
            return data.EntityId;
        }

        /// <summary>
        /// Builds a new dictionary keyed by field Id on every access; ToDictionary would throw if
        /// two definitions shared an Id. Every getter casts its argument to Name, so it must be
        /// given the object GetEntity returned. Zip ext, county and country are the only fields
        /// with DefaultEnabled set to false. The city, state, county and country getters use ?. and
        /// yield null when the name has no zip code loaded. The phone_clean and fax_clean fields
        /// pass the raw number through FieldDefinition.GetCleanPhone; their descriptions say only
        /// the digits are searched.
        /// </summary>
        public Dictionary<string, FieldDefinition> FieldDefinitions => new FieldDefinition[]
        {
            new()
            {
                // Zip code is indexed from ZipCodeId, not from the loaded ZipCode entity, so it
                // has a value even when the zip entity is absent.
                Id = "id",
                Title = "Name ID",
                Getter = n => ((Name)n).Id,
            },
            new()
            {
                Id = "full_name",
                Title = "Full Name",
                Getter = e => ((Name)e).FullName,
            },
            new()
            {
                Id = "attention",
                Title = "Attention",
                Getter = e => ((Name)e).Attention,
            },
            new()
            {
                Id = "street_address",
                Title = "Street Address",
                Getter = e => ((Name)e).StreetAddress,
            },
            new()
            {
                Id = "zip",
                Title = "Zip Code",
                Getter = n => ((Name)n).ZipCodeId,
            },
            new()
            {
                Id = "zip_ext",
                Title = "Zip Ext",
                Getter = n => ((Name)n).ZipExt,
                DefaultEnabled = false
            },
            new()
            {
                Id = "city",
                Title = "City",
                Getter = n => ((Name)n).ZipCode?.City,
            },
            new()
            {
                Id = "state",
                Title = "State",
                Getter = n => ((Name)n).ZipCode?.State,
            },
            new()
            {
                Id = "county",
                Title = "County",
                Getter = n => ((Name)n).ZipCode?.County,
                DefaultEnabled = false
            },
            new()
            {
                Id = "country",
                Title = "Country",
                DefaultEnabled = false,
                Getter = n => ((Name)n).ZipCode?.Country,
            },
            new()
            {
                Id = "phone",
                Title = "Phone",
                Getter = n => ((Name)n).Phone
            },
            new()
            {
                Id = "phone_clean",
                Title = "Phone (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = c => FieldDefinition.GetCleanPhone(((Name)c).Phone)
            },
            new()
            {
                Id = "fax",
                Title = "Fax Number",
                Getter = n => ((Name)n).Fax
            },
            new()
            {
                Id = "fax_clean",
                Title = "Fax Number (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = c => FieldDefinition.GetCleanPhone(((Name)c).Fax)
            },
            new()
            {
                Id = "print_code",
                Title = "Print Code",
                Getter = n => ((Name)n).PrintCode,
            },
            new()
            {
                Id = "title",
                Title = "Title",
                Getter = n => ((Name)n).Title,
            },
            new()
            {
                Id = "greeting_name",
                Title = "Greeting Name",
                Getter = n => ((Name)n).GreetingName,
            },
            new()
            {
                Id = "comment",
                Title = "Comment",
                Getter = n => ((Name)n).Comment,
            },
            new()
            {
                Id = "contact_person",
                Title = "Contact Person",
                Getter = n => ((Name)n).ContactPerson,
            },
            new()
            {
                Id = "secondary_address",
                Title = "Secondary Address",
                Getter = n => ((Name)n).SecondaryAddress,
            },
            new()
            {
                Id = "fed_id",
                Title = "Fed Id",
                Getter = n => ((Name)n).FedId,
            }
        }.ToDictionary(d => d.Id);
    }
}
