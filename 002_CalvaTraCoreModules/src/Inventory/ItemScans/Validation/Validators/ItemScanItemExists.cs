/*
 * Validator registered as "itemscan_item_exists" for the ItemId field. On add and update, it fails
 * when a non-blank ItemId matches no item.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Inventory.Items.Repositories;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Validation.Validators;

[Validator("itemscan_item_exists", "Verify Item Id exists", null, true, false, "ItemId", false, null,
    EntityState.Add | EntityState.Update)]
public class ItemScanItemExists : IValidator<ItemScanValidate, ItemScanValidationContext>
{
    private readonly IItemsRepository itemsRepository;
    
    public ItemScanItemExists(IItemsRepository itemRepository)
    {
        itemsRepository = itemRepository;
    }
    
    public async Task<IValidationResult> Validate(ItemScanValidate itemScan,
        ItemScanValidationContext context, string? field = null, object? config = null)
    {
        // A blank ItemId passes here, so a required-field rule must catch missing ids.
        if (!itemScan.ItemId.IsNullOrWhitespace())
        {
            // When the lookup returns null, the item id is reported as invalid.
            var item = await itemsRepository.GetById(itemScan.ItemId, true);
            if (item == null)
            {
                return new ValidationError("Invalid Item Id");
            }
        }

        return new ValidationSuccess();
    }
}
