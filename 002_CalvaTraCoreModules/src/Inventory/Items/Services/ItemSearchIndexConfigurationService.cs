/*
 * Describes to the search module how items are indexed: which item properties become searchable
 * fields, which table and display name they belong to, and how items are loaded for a refresh. A
 * refresh passes a company id and a set of item ids; GetEntities loads the matching items from
 * that company's database, the Getter functions in FieldDefinitions read each field value from
 * those loaded objects, and GetIdsFromEntities or GetIds give back their keys. Every method that
 * takes an object casts it to Item, so these methods only work with objects produced by
 * GetEntities or other Item instances.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using CalvaTra.DataModels.Items;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Inventory.Items.Services;

/// <summary>
/// Stateless apart from the injected factory, so one instance can serve any company because the
/// company comes from each refresh request.
/// </summary>
public class ItemSearchIndexConfigurationService : ISearchIndexConfigService
{
    /// <summary>
    /// Opens a fresh context per GetEntities call; nothing here holds a context between calls.
    /// </summary>
    private readonly ICompanyDbContextFactory factory;

    public ItemSearchIndexConfigurationService(ICompanyDbContextFactory factory) => this.factory = factory;
    
    /// <summary>
    /// Rebuilds the whole array and dictionary on every read, so callers that read it repeatedly
    /// get new instances each time and changes to a returned dictionary are not kept. ToDictionary
    /// keys by Id and would throw on a repeated Id, so any new entry needs an unused Id. Of the 52
    /// entries, the 41 custom, where_used and spare fields set DefaultEnabled to false; the first
    /// 11, id through upc, leave it at the FieldDefinition default.
    /// </summary>
    public Dictionary<string, FieldDefinition> FieldDefinitions => new FieldDefinition[] {
            new()
            {
                // The Id doubles as the dictionary key, while Title is the display label. Getter
                // receives the entity as object and casts it to Item, so passing any other type
                // throws InvalidCastException; the same cast pattern is repeated in every entry
                // below.
                Id = "id",
                Title = "ID",
                Getter = i => ((Item)i).Id
            },
            new()
            {
                Id = "description",
                Title = "Description",
                Getter = i => ((Item)i).Description
            },
            new()
            {
                Id = "additional_description",
                Title = "Additional Description",
                Getter = i => ((Item)i).AdditionalDescription
            },
            new()
            {
                Id = "po_description",
                Title = "PO Description",
                Getter = i => ((Item)i).PoDescription
            },
            new()
            {
                Id = "buy_description",
                Title = "Buy Description",
                Getter = i => ((Item)i).BuyDescription
            },
            new()
            {
                Id = "remark",
                Title = "Remark",
                Getter = i => ((Item)i).Remark
            },
            new()
            {
                Id = "comment",
                Title = "Comment",
                Getter = i => ((Item)i).Comment
            },
            new()
            {
                Id = "mfg_and_code_1",
                Title = "Manufacturer And Code 1",
                Getter = i => ((Item)i).ManufacturerAndCode1
            },
            new()
            {
                Id = "mfg_and_code_2",
                Title = "Manufacturer And Code 2",
                Getter = i => ((Item)i).ManufacturerAndCode2
            },
            new()
            {
                Id = "mfg_and_code_3",
                Title = "Manufacturer and Code 3",
                Getter = i => ((Item)i).ManufacturerAndCode3
            },
            new()
            {
                Id = "upc",
                Title = "UPC",
                Getter = i => ((Item)i).UPC
            },
            new()
            {
                Id = "custom1",
                Title = "Custom 1",
                Getter = i => ((Item)i).Custom1,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "custom2",
                Title = "Custom 2",
                Getter = i => ((Item)i).Custom2,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "custom3",
                Title = "Custom 3",
                Getter = i => ((Item)i).Custom3,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "custom4",
                Title = "Custom 4",
                Getter = i => ((Item)i).Custom4,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "custom5",
                Title = "Custom 5",
                Getter = i => ((Item)i).Custom5,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "custom6",
                Title = "Custom 6",
                Getter = i => ((Item)i).Custom6,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "custom7",
                Title = "Custom 7",
                Getter = i => ((Item)i).Custom7,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "custom8",
                Title = "Custom 8",
                Getter = i => ((Item)i).Custom8,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "where_used",
                Title = "Where Used",
                Getter = i => ((Item)i).WhereUsed,
                DefaultEnabled = false
            },
            new()
            {
                Id = "spare_1",
                Title = "Spare 1",
                Getter = i => ((Item)i).Spare1,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_2",
                Title = "Spare 2",
                Getter = i => ((Item)i).Spare2,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_3",
                Title = "Spare 3",
                Getter = i => ((Item)i).Spare3,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_4",
                Title = "Spare 4",
                Getter = i => ((Item)i).Spare4,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_5",
                Title = "Spare 5",
                Getter = i => ((Item)i).Spare5,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_6",
                Title = "Spare 6",
                Getter = i => ((Item)i).Spare6,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_7",
                Title = "Spare 7",
                Getter = i => ((Item)i).Spare7,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_8",
                Title = "Spare 8",
                Getter = i => ((Item)i).Spare8,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_9",
                Title = "Spare 9",
                Getter = i => ((Item)i).Spare9,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_10",
                Title = "Spare 10",
                Getter = i => ((Item)i).Spare10,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_11",
                Title = "Spare 11",
                Getter = i => ((Item)i).Spare11,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_12",
                Title = "Spare 12",
                Getter = i => ((Item)i).Spare12,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_13",
                Title = "Spare 13",
                Getter = i => ((Item)i).Spare13,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_14",
                Title = "Spare 14",
                Getter = i => ((Item)i).Spare14,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_15",
                Title = "Spare 15",
                Getter = i => ((Item)i).Spare15,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_16",
                Title = "Spare 16",
                Getter = i => ((Item)i).Spare16,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_17",
                Title = "Spare 17",
                Getter = i => ((Item)i).Spare17,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_18",
                Title = "Spare 18",
                Getter = i => ((Item)i).Spare18,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_19",
                Title = "Spare 19",
                Getter = i => ((Item)i).Spare19,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_20",
                Title = "Spare 20",
                Getter = i => ((Item)i).Spare20,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_21",
                Title = "Spare 21",
                Getter = i => ((Item)i).Spare21,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_22",
                Title = "Spare 22",
                Getter = i => ((Item)i).Spare22,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_23",
                Title = "Spare 23",
                Getter = i => ((Item)i).Spare23,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_24",
                Title = "Spare 24",
                Getter = i => ((Item)i).Spare24,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_25",
                Title = "Spare 25",
                Getter = i => ((Item)i).Spare25,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_26",
                Title = "Spare 26",
                Getter = i => ((Item)i).Spare26,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_27",
                Title = "Spare 27",
                Getter = i => ((Item)i).Spare27,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_28",
                Title = "Spare 28",
                Getter = i => ((Item)i).Spare28,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_29",
                Title = "Spare 29",
                Getter = i => ((Item)i).Spare29,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_30",
                Title = "Spare 30",
                Getter = i => ((Item)i).Spare30,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_31",
                Title = "Spare 31",
                Getter = i => ((Item)i).Spare31,
                DefaultEnabled = false 
            },
            new()
            {
                Id = "spare_32",
                Title = "Spare 32",
                Getter = i => ((Item)i).Spare32,
                DefaultEnabled = false 
            }
        }.ToDictionary(d => d.Id);
    /// <summary>
    /// Table name reported to the search module for item entities.
    /// </summary>
    public string EntityTableName => "item";
    
    /// <summary>
    /// Items declare no child tables, so nothing besides the item table is tied to this index; the
    /// empty array is returned rather than null.
    /// </summary>
    public string[] EntityChildTables => Array.Empty<string>();

    /// <summary>
    /// Evaluates to the string "Item", the display name of the indexed entity.
    /// </summary>
    public string EntityFriendlyName => nameof(Item);

    /// <summary>
    /// Loads the items named in the refresh request from the company's own database. Ids that have
    /// no matching row are dropped without error, so the result can be shorter than data.EntityIds.
    /// </summary>
    public async Task<IEnumerable<object>> GetEntities(SearchIndexRefreshData data, SearchConfig config)
    {
        // Builds the context from the request's company id instead of the current company, and
        // disposes it when the method returns.
        await using var context = factory.CreateDbContextFromCompanyId(data.CompanyId, false);
        // AsNoTracking keeps the loaded items detached, so they are read-only snapshots for
        // indexing and edits to them are never saved. The Contains filter matches the requested
        // ids in one query; an empty id set returns an empty list. ToListAsync materialises the
        // rows before the context is disposed.
        return await context.Item.AsNoTracking().Where(i => data.EntityIds.Contains(i.Id)).ToListAsync();
    }

    /// <summary>
    /// Gives the ids of items actually loaded, unlike GetIds. For EntityIds ["A", "B"] where only A
    /// exists, this yields "A" only; the projection is lazy and casts each object to Item when
    /// enumerated.
    /// </summary>
    public IEnumerable<object> GetIdsFromEntities(IEnumerable<object> data) => data.Select(i => ((Item)i).Id);
        

    /// <summary>
    /// Returns the requested ids unchanged, whether or not they exist; in the example above it
    /// yields both "A" and "B".
    /// </summary>
    public IEnumerable<object> GetIds(SearchIndexRefreshData data) => data.EntityIds;
}
