/*
 * Tells the search indexer how to index vendors: the table name, that no child tables are
 * included, the field definitions with their ids, titles and getters, and how to load a vendor and
 * get its key. Each field's Getter takes the object GetEntity returns, so the getters and the
 * loading query depend on each other. The city and state fields read the ZipCode that GetEntity
 * includes. Each load opens its own company database context, so the service keeps only the
 * context factory.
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

namespace CalvaTra.Core.Modules.Contacts.Vendors.Services
{
    /// <summary>
    /// Describes the vendor entity to the search index ("search.vendor_search_terms"): the fields
    /// that can be indexed with their titles, and how to load one vendor for indexing. No child
    /// tables are indexed.
    /// </summary>
    internal class VendorSearchIndexConfigurationService : ISearchIndexConfigService
    {
        /// <summary>
        /// The service's only state; a separate context is created from it for each GetEntity call
        /// and disposed when that call ends.
        /// </summary>
        private readonly ICompanyDbContextFactory companyDbContextFactory;

        public VendorSearchIndexConfigurationService(ICompanyDbContextFactory companyDbContextFactory)
        {
            this.companyDbContextFactory = companyDbContextFactory;
        }

        /// <summary>
        /// Table name of the vendor entity as the search configuration refers to it;
        /// EntityFriendlyName gives its readable name.
        /// </summary>
        public string EntityTableName => "vendor";
        /// <summary>
        /// An empty array, not null, so code looping over child tables sees none without needing a
        /// null check.
        /// </summary>
        public string[] EntityChildTables => Array.Empty<string>();
        public string EntityFriendlyName => "Vendor";

        /// <summary>
        /// The fields the earlier search trigger indexed, with the city and state of the zip code.
        /// Every Getter casts its argument to Vendor, so it must only be given what GetEntity
        /// returns.
        /// </summary>
        public Dictionary<string, FieldDefinition> FieldDefinitions => new FieldDefinition[]
        {
            new()
            {
                // FieldDefinitions builds a new dictionary on every read, keyed by these ids.
                // ToDictionary throws if two entries share an id, so each added id must be unique.
                // Only zip_ext sets DefaultEnabled to false; the other fields leave it at its
                // default. The _clean entries run the phone, fax and salesperson numbers through
                // FieldDefinition.GetCleanPhone. City and state use ?., so a vendor without a
                // loaded zip code gives null rather than throwing.
                Id = "id",
                Title = "Vendor ID",
                Getter = v => ((Vendor)v).Id
            },
            new()
            {
                Id = "name",
                Title = "Name",
                Getter = v => ((Vendor)v).Name
            },
            new()
            {
                Id = "attention",
                Title = "Attention",
                Getter = v => ((Vendor)v).Attention
            },
            new()
            {
                Id = "street_address",
                Title = "Street Address",
                Getter = v => ((Vendor)v).StreetAddress
            },
            new()
            {
                Id = "zip",
                Title = "Zip Code",
                Getter = v => ((Vendor)v).ZipCodeId
            },
            new()
            {
                Id = "zip_ext",
                Title = "Zip Ext",
                DefaultEnabled = false,
                Getter = v => ((Vendor)v).ZipExt
            },
            new()
            {
                Id = "city",
                Title = "City",
                Getter = v => ((Vendor)v).ZipCode?.City
            },
            new()
            {
                Id = "state",
                Title = "State",
                Getter = v => ((Vendor)v).ZipCode?.State
            },
            new()
            {
                Id = "email",
                Title = "Email",
                Getter = v => ((Vendor)v).Email
            },
            new()
            {
                Id = "phone",
                Title = "Phone",
                Getter = v => ((Vendor)v).Phone
            },
            new()
            {
                Id = "phone_clean",
                Title = "Phone (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = v => FieldDefinition.GetCleanPhone(((Vendor)v).Phone)
            },
            new()
            {
                Id = "fax",
                Title = "Fax Number",
                Getter = v => ((Vendor)v).Fax
            },
            new()
            {
                Id = "fax_clean",
                Title = "Fax Number (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = v => FieldDefinition.GetCleanPhone(((Vendor)v).Fax)
            },
            new()
            {
                Id = "print_code",
                Title = "Print Code",
                Getter = v => ((Vendor)v).PrintCode
            },
            new()
            {
                Id = "fed_id",
                Title = "Fed Id",
                Getter = v => ((Vendor)v).FedId
            },
            new()
            {
                Id = "fica_id",
                Title = "FICA Id",
                Getter = v => ((Vendor)v).FicaId
            },
            new()
            {
                Id = "salesperson",
                Title = "Salesperson",
                Getter = v => ((Vendor)v).Salesperson
            },
            new()
            {
                Id = "salesperson_phone",
                Title = "Salesperson Phone",
                Getter = v => ((Vendor)v).SalespersonPhone
            },
            new()
            {
                Id = "salesperson_phone_clean",
                Title = "Salesperson Phone (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = v => FieldDefinition.GetCleanPhone(((Vendor)v).SalespersonPhone)
            },
            new()
            {
                Id = "salesperson_fax",
                Title = "Salesperson Fax",
                Getter = v => ((Vendor)v).SalespersonFax
            },
            new()
            {
                Id = "salesperson_fax_clean",
                Title = "Salesperson Fax (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = v => FieldDefinition.GetCleanPhone(((Vendor)v).SalespersonFax)
            },
            new()
            {
                Id = "remark",
                Title = "Remark",
                Getter = v => ((Vendor)v).Remark
            },
            new()
            {
                Id = "secondary_address",
                Title = "Secondary Address",
                Getter = v => ((Vendor)v).SecondaryAddress
            },
            new()
            {
                Id = "salutation",
                Title = "Salutation",
                Getter = v => ((Vendor)v).Salutation
            },
            new()
            {
                Id = "last",
                Title = "Last Name",
                Getter = v => ((Vendor)v).Last
            },
            new()
            {
                Id = "first",
                Title = "First Name",
                Getter = v => ((Vendor)v).First
            },
            new()
            {
                Id = "middle",
                Title = "Middle Name",
                Getter = v => ((Vendor)v).Middle
            },
            new()
            {
                Id = "township",
                Title = "Township",
                Getter = v => ((Vendor)v).Township
            },
            new()
            {
                Id = "county",
                Title = "County",
                Getter = v => ((Vendor)v).County
            }
        }.ToDictionary(d => d.Id);

        /// <summary>
        /// Loads the vendor with its zip code, untracked; null when no vendor has the entity id.
        /// </summary>
        public async Task<object> GetEntity(SearchIndexRefreshData data, SearchConfig config)
        {
            // The context belongs to this call and is disposed after the query completes; the
            // company id in the refresh data chooses which company database is read.
            await using var context = companyDbContextFactory.CreateDbContextFromCompanyId(data.CompanyId);
            // Include loads the ZipCode that the city and state getters read. AsNoTracking leaves
            // the loaded vendor untracked by a context that is disposed right after.
            return await context.Vendor
                .Include(v => v.ZipCode)
                .AsNoTracking()
                .FirstOrDefaultAsync(v => v.Id == data.EntityId);
        }

        /// <summary>
        /// The index key is the entity id from the refresh data as it is, without loading the
        /// vendor, so a key is returned even when GetEntity finds nothing.
        /// </summary>
        public object GetId(SearchIndexRefreshData data)
        {
            return data.EntityId;
        }
    }
}
