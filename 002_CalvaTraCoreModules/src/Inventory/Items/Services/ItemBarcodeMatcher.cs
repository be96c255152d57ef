/*
 * Resolves a scanned code to item ids by testing item ids, item UPC data and serial numbers,
 * tagging each hit with the field that matched. Each Match call opens and disposes its own
 * database context, runs the item query and then the serial query, and returns an empty list when
 * neither finds anything.
 */
using System.Linq.Expressions;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Barcodes;
using CalvaTra.Core.Modules.Barcodes.Services;
using CalvaTra.DataModels.Items;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace CalvaTra.Core.Modules.Inventory.Items.Services;

internal class ItemBarcodeMatcher : IBarcodeMatcher
{
    private const string Item = nameof(Item);
    private const string ItemUpc = "ItemUpc";
    private const string ItemSerial = "ItemSerial";
    
    private readonly ICompanyDbContextFactory contextFactory;

    public ItemBarcodeMatcher(ICompanyDbContextFactory contextFactory) => this.contextFactory = contextFactory;

    public async Task<List<BarcodeMatch>> Match(string code, CancellationToken ctx = default)
    {
        await using var context = contextFactory.CreateDbContext();
        var matches = new List<BarcodeMatch>();
        
        var items = await context.Item.Where(i => EF.Functions.JsonExists(i.UPC, code) || i.Id == code).Select(i => i.Id).ToListAsync(ctx);
        if (items.Any())
        {
            // An item whose Id equals the code is tagged Item even if its UPC also holds the code;
            // e.g. code "A1" gives Item for item A1 and ItemUpc for another item listing A1.
            matches.AddRange(items.Select(itemId => new BarcodeMatch { Id = itemId, EntityType = itemId == code ? Item : ItemUpc }));
        }
        
        var itemSerials = await context.SerialNumber.Where(s => s.SerialNum == code).Select(s => s.ItemId).ToListAsync(ctx);
        if (itemSerials.Any())
        {
            matches.AddRange(itemSerials.Select(itemId => new BarcodeMatch { Id = itemId, EntityType = ItemSerial }));
        }
        
        return matches;
    }

    /// <summary>
    /// The three tags Match can assign, as a new array on each read.
    /// </summary>
    public string[] MatchTypes => new string[] { Item, ItemUpc , ItemSerial };
}
