/*
 * Converts item scans into the validate model used by item scan validation.
 */
using CalvaTra.API.Validation.Models;
using SolidMapper;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Validation.Mappers;

public class ItemScanValidateMapper: IMapper<ItemScanValidate, ItemScan>
{
    public ItemScan Map(ItemScanValidate source)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// This copies eleven fields one-to-one into a new ItemScanValidate. It is the direction
    /// ItemScanValidationService uses. A field added to ItemScan is invisible to validators until
    /// it is copied here.
    /// </summary>
    public ItemScanValidate Map(ItemScan source)
    {
        return new ItemScanValidate
        {
            Id = source.Id,
            Added = source.Added,
            UserId = source.UserId,
            Username = source.Username,
            ItemId = source.ItemId,
            Serial = source.Serial,
            Lot = source.Lot,
            Quantity = source.Quantity,
            TransactionType = source.TransactionType,
            TransactionId = source.TransactionId,
            IsMerged = source.IsMerged,
        };
    }

    public void Map(ItemScan source, ItemScanValidate target)
    {
        throw new NotImplementedException();
    }

    public void Map(ItemScanValidate source, ItemScan target)
    {
        throw new NotImplementedException();
    }
}
