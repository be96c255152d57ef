/*
 * Describes how Customer rows are exposed to the search index: a table name, a display name, and a
 * set of searchable fields, each of which reads one value from a loaded Customer. When an index
 * refresh arrives, GetEntity loads the customer named in the refresh data from that company's
 * database, together with its ZipCode row. GetId supplies the key the index uses for that
 * customer. The field getters expect exactly the object that GetEntity returns, which is why city,
 * state, county and country are read through the included ZipCode.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Customers.Services
{
    internal class CustomerSearchIndexConfigurationService : ISearchIndexConfigService
    {
        public string EntityTableName => "customer";

        /// <summary>
        /// Returns a new empty array on each read, so no child tables are declared for a customer's
        /// index entry.
        /// </summary>
        public string[] EntityChildTables => new string[] { };

        public string EntityFriendlyName => "Customer";

        /// <summary>
        /// Set once in the constructor and used only by GetEntity to open a database context for
        /// the refresh's company.
        /// </summary>
        private readonly ICompanyDbContextFactory companyDbContextFactory;

        /// <summary>
        /// Built once per service instance from the array below and keyed by each definition's Id.
        /// ToDictionary throws ArgumentException if two entries share an Id, so every new entry
        /// needs a unique Id. Each Getter receives an untyped object and casts it to Customer, so
        /// passing any other type throws InvalidCastException.
        /// </summary>
        public Dictionary<string, FieldDefinition> FieldDefinitions { get; } = new FieldDefinition[]
        {
            new FieldDefinition{
                // Some keys read the same property in two ways. For example, "office_phone"
                // returns the raw value, while "office_phone_clean" passes it through
                // FieldDefinition.GetCleanPhone. Entries such as zip_ext, county and country also
                // set DefaultEnabled to false.
                Id = "id",
                Title = "Customer ID",
                Getter = (c) => ((DataModels.Contacts.Customer)c).Id
            },
            new FieldDefinition{
                Id = "name",
                Title = "Name",
                Getter = (e) => ((DataModels.Contacts.Customer)e).Name
            },
            new FieldDefinition{
                Id = "attention",
                Title = "Attention",
                Getter = (e) => ((DataModels.Contacts.Customer)e).Attention
            },
            new FieldDefinition{
                Id = "street_address",
                Title = "Street Address",
                Getter = (e) => ((DataModels.Contacts.Customer)e).StreetAddress
            },
            new FieldDefinition{
                Id = "zip",
                Title = "Zip Code",
                Getter = (c) => ((DataModels.Contacts.Customer)c).ZipCodeId
            },
            new FieldDefinition{
                Id = "zip_ext",
                Title = "Zip Ext",
                DefaultEnabled = false,
                Getter = (c) => ((DataModels.Contacts.Customer)c).ZipExt
            },
            new FieldDefinition{
                Id = "city",
                Title = "City",
                Getter = (c) => ((DataModels.Contacts.Customer)c).ZipCode?.City
            },
            new FieldDefinition{
                Id = "state",
                Title = "State",
                Getter = (c) => ((DataModels.Contacts.Customer)c).ZipCode?.State
            },
            new FieldDefinition{
                Id = "county",
                Title = "County",
                DefaultEnabled = false,
                Getter = (c) => ((DataModels.Contacts.Customer)c).ZipCode?.County
            },
            new FieldDefinition{
                Id = "country",
                Title = "Country",
                DefaultEnabled = false,
                Getter = (c) => ((DataModels.Contacts.Customer)c).ZipCode?.Country
            },
            new FieldDefinition{
                Id = "email",
                Title = "Email",
                Getter = (c) => ((DataModels.Contacts.Customer)c).Email
            },
            new FieldDefinition{
                Id = "office_phone",
                Title = "Office Phone",
                Getter = (c) => ((DataModels.Contacts.Customer)c).OfficePhone
            },
            new FieldDefinition{
                Id = "office_phone_clean",
                Title = "Office Phone (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = (c) => FieldDefinition.GetCleanPhone(((DataModels.Contacts.Customer)c).OfficePhone)
            },
            new FieldDefinition{
                Id = "home_phone",
                Title = "Home Phone",
                Getter = (c) => ((DataModels.Contacts.Customer)c).HomePhone
            },
            new FieldDefinition{
                Id = "home_phone_clean",
                Title = "Home Phone (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = (c) => FieldDefinition.GetCleanPhone(((DataModels.Contacts.Customer)c).HomePhone)
            },
            new FieldDefinition{
                Id = "fax",
                Title = "Fax Number",
                Getter = (c) => ((DataModels.Contacts.Customer)c).Fax
            },
            new FieldDefinition{
                Id = "fax_clean",
                Title = "Fax Number (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = (c) => FieldDefinition.GetCleanPhone(((DataModels.Contacts.Customer)c).Fax)
            },
            new FieldDefinition{
                Id = "print_code",
                Title = "Print Code",
                Getter = (c) => ((DataModels.Contacts.Customer)c).PrintCode
            },
            new FieldDefinition{
                Id = "message1",
                Title = "Message 1",
                Getter = (c) => ((DataModels.Contacts.Customer)c).Message1
            },
            new FieldDefinition{
                Id = "message2",
                Title = "Message 2",
                Getter = (c) => ((DataModels.Contacts.Customer)c).Message2
            },
            new FieldDefinition{
                Id = "message3",
                Title = "Message 3",
                Getter = (c) => ((DataModels.Contacts.Customer)c).Message3
            },
            new FieldDefinition{
                Id = "alert",
                Title = "Alert",
                Getter = (c) => ((DataModels.Contacts.Customer)c).Alert
            },
            new FieldDefinition{
                Id = "contact_person",
                Title = "Contact Person",
                Getter = (c) => ((DataModels.Contacts.Customer)c).ContactPerson
            },
            new FieldDefinition{
                Id = "secondary_address",
                Title = "Secondary Address",
                Getter = (c) => ((DataModels.Contacts.Customer)c).SecondaryAddress
            },
            new FieldDefinition{
                Id = "ship_address2",
                Title = "Ship Address 2",
                Getter = (c) => ((DataModels.Contacts.Customer)c).ShipAddress2
            },
            new FieldDefinition{
                Id = "ship_address3",
                Title = "Ship Address 3",
                Getter = (c) => ((DataModels.Contacts.Customer)c).ShipAddress3
            },
            new FieldDefinition{
                Id = "ship_address4",
                Title = "Ship Address 4",
                Getter = (c) => ((DataModels.Contacts.Customer)c).ShipAddress4
            }
        }.ToDictionary(d => d.Id);

        /// <summary>
        /// The factory is stored without a null check, so a null factory only shows up when
        /// GetEntity runs.
        /// </summary>
        public CustomerSearchIndexConfigurationService(ICompanyDbContextFactory companyDbContextFactory)
        {
            this.companyDbContextFactory = companyDbContextFactory;
        }

        /// <summary>
        /// Returns the customer as an object, or null when no row matches the given EntityId,
        /// because FirstOrDefaultAsync yields null when nothing matches.
        /// </summary>
        public async Task<object> GetEntity(SearchIndexRefreshData data, SearchConfig config)
        {
            // Include loads the ZipCode row in the same query so the city, state, county and
            // country getters can read it. Those getters use ?., so a customer with no ZipCode
            // gives null for the four fields instead of throwing. AsNoTracking returns an entity
            // the context does not watch for changes, and nothing here modifies or saves it.
            return await companyDbContextFactory.CreateDbContextFromCompanyId(data.CompanyId, false)
                .Customer
                .Include(c => c.ZipCode)
                .Where(c => c.Id == data.EntityId)
                .AsNoTracking()
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The index key is the refresh data's EntityId passed through unchanged. It is the same
        /// value GetEntity filters on, so the key and the lookup stay matched even when no customer
        /// row exists.
        /// </summary>
        public object GetId(SearchIndexRefreshData data)
        {
            return data.EntityId;
        }
    }
}
