/*
 * Tells the search indexer how to index zip codes: which fields to read from each record, which
 * table holds them, and how to load the records named in a refresh request from the requesting
 * company's database. GetEntities loads the records, and the field getters and GetIdsFromEntities
 * read them. Each of those casts its object to ZipCode and throws on any other type.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Services;

public class ZipCodesSearchIndexConfigService: ISearchIndexConfigService
{
    private readonly ICompanyDbContextFactory companyDbContextFactory;

    public ZipCodesSearchIndexConfigService(ICompanyDbContextFactory companyDbContextFactory)
    {
        this.companyDbContextFactory = companyDbContextFactory;
    }

    /// <summary>
    /// Rebuilt on every access and keyed by Id, so a repeated Id would make ToDictionary throw.
    /// Country and county start disabled.
    /// </summary>
    public Dictionary<string, FieldDefinition> FieldDefinitions => new FieldDefinition[]
    {
        new()
        {
            Id = "id",
            Title = "Zip Code",
            Getter = z => ((ZipCode)z).Id
        },
        new()
        {
            Id = "city",
            Title = "City",
            Getter = z => ((ZipCode)z).City
        },
        new()
        {
            Id = "state",
            Title = "State",
            Getter = z => ((ZipCode)z).State
        },
        new()
        {
            Id = "country",
            Title = "Country",
            Getter = z => ((ZipCode)z).Country,
            DefaultEnabled = false
        },
        new()
        {
            Id = "county",
            Title = "County",
            Getter = z => ((ZipCode)z).County,
            DefaultEnabled = false
        }
    }.ToDictionary(d => d.Id);
    public string EntityTableName => "zip_code";
    public string[] EntityChildTables => Array.Empty<string>();
    public string EntityFriendlyName => "Zip Code";

    public async Task<IEnumerable<object>> GetEntities(SearchIndexRefreshData data, SearchConfig config)
    {
        // Creates one context per call, disposed when the method returns.
        await using var context =
            companyDbContextFactory.CreateDbContextFromCompanyId(data.CompanyId,
                false);

        // The list is materialized before the context is disposed. Ids that are absent from the
        // table simply yield no row.
        return await context.ZipCode
            .AsNoTracking()
            .Where(z => data.EntityIds.Contains(z.Id))
            .ToListAsync();
    }

    public IEnumerable<object> GetIdsFromEntities(IEnumerable<object> data)
    {
        return data.Select(z => ((ZipCode)z).Id);
    }

    public IEnumerable<object> GetIds(SearchIndexRefreshData data)
    {
        return data.EntityIds;
    }
}
