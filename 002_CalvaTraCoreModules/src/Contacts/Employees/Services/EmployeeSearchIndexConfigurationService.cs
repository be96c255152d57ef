/*
 * Supplies the search indexer with what it needs to index employee records: the table and friendly
 * names, an empty list of child tables, the indexable fields keyed by their ids, and a loader for
 * one employee. Each field's Getter reads from the object GetEntity returns. GetId gives the key
 * from the same refresh data. City and state are not columns of their own but come from the zip
 * code loaded with the employee.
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

namespace CalvaTra.Core.Modules.Contacts.Employees.Services
{
    /// <summary>
    /// Describes the employee entity to the search index ("search.employee_search_terms"): the
    /// fields that can be indexed with their titles, and how to load one employee for indexing. No
    /// child tables are indexed.
    /// </summary>
    internal class EmployeeSearchIndexConfigurationService : ISearchIndexConfigService
    {
        /// <summary>
        /// Used to open a separate context on each GetEntity call, for the company named in the
        /// refresh data.
        /// </summary>
        private readonly ICompanyDbContextFactory companyDbContextFactory;

        public EmployeeSearchIndexConfigurationService(ICompanyDbContextFactory companyDbContextFactory)
        {
            this.companyDbContextFactory = companyDbContextFactory;
        }

        public string EntityTableName => "employee";
        /// <summary>
        /// No child tables are listed. City and state are read through the ZipCode navigation that
        /// GetEntity includes instead.
        /// </summary>
        public string[] EntityChildTables => Array.Empty<string>();
        public string EntityFriendlyName => "Employee";

        /// <summary>
        /// The fields the earlier search trigger indexed, with the city and state of the zip code.
        /// Every Getter casts its argument to Employee, so it must only be given what GetEntity
        /// returns.
        /// </summary>
        public Dictionary<string, FieldDefinition> FieldDefinitions => new FieldDefinition[]
        {
            new()
            {
                // Each Id becomes the dictionary key through ToDictionary, so ids must be unique
                // or building the dictionary throws an ArgumentException. The property builds a
                // new array and dictionary on every read. Fields that do not set DefaultEnabled
                // keep the FieldDefinition default; zip_ext turns it off explicitly.
                Id = "id",
                Title = "Employee ID",
                Getter = e => ((Employee)e).Id
            },
            new()
            {
                Id = "name",
                Title = "Name",
                Getter = e => ((Employee)e).Name
            },
            new()
            {
                Id = "attention",
                Title = "Attention",
                Getter = e => ((Employee)e).Attention
            },
            new()
            {
                Id = "street_address",
                Title = "Street Address",
                Getter = e => ((Employee)e).StreetAddress
            },
            new()
            {
                Id = "zip",
                Title = "Zip Code",
                Getter = e => ((Employee)e).ZipCodeId
            },
            new()
            {
                Id = "zip_ext",
                Title = "Zip Ext",
                DefaultEnabled = false,
                Getter = e => ((Employee)e).ZipExt
            },
            new()
            {
                Id = "city",
                Title = "City",
                Getter = e => ((Employee)e).ZipCode?.City
            },
            new()
            {
                Id = "state",
                Title = "State",
                Getter = e => ((Employee)e).ZipCode?.State
            },
            new()
            {
                Id = "email",
                Title = "Email",
                Getter = e => ((Employee)e).Email
            },
            new()
            {
                Id = "phone",
                Title = "Phone",
                Getter = e => ((Employee)e).Phone
            },
            new()
            {
                Id = "phone_clean",
                Title = "Phone (no special characters)",
                Description = "Only the numbers are included in the search. All special characters will be stripped.",
                Getter = e => FieldDefinition.GetCleanPhone(((Employee)e).Phone)
            },
            new()
            {
                Id = "ss",
                Title = "Social Security Number",
                Getter = e => ((Employee)e).Ss
            },
            new()
            {
                Id = "drivers_license_id",
                Title = "Driver's License",
                Getter = e => ((Employee)e).DriversLicenseId
            },
            new()
            {
                Id = "workman_comp_id",
                Title = "Workman's Comp ID",
                Getter = e => ((Employee)e).WorkmanCompId
            }
        }.ToDictionary(d => d.Id);

        /// <summary>
        /// Loads the employee with its zip code, untracked; null when no employee has the entity
        /// id.
        /// </summary>
        public async Task<object> GetEntity(SearchIndexRefreshData data, SearchConfig config)
        {
            // Each call creates and disposes its own context for the data's company, so the
            // returned employee is detached and no context outlives the call.
            await using var context = companyDbContextFactory.CreateDbContextFromCompanyId(data.CompanyId);
            // Including ZipCode is needed for the city and state getters, which would read null
            // without it. FirstOrDefaultAsync gives null for an unknown id, and the result is
            // returned as object for the indexer.
            return await context.Employee
                .Include(e => e.ZipCode)
                .AsNoTracking()
                .FirstOrDefaultAsync(e => e.Id == data.EntityId);
        }

        /// <summary>
        /// The key is the entity id taken straight from the refresh data, so no database read is
        /// needed and it is available even when GetEntity found no employee.
        /// </summary>
        public object GetId(SearchIndexRefreshData data)
        {
            return data.EntityId;
        }
    }
}
