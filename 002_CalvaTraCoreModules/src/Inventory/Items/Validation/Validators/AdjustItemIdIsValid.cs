/*
 * Rejects an item whose InventoryAdjustItemId is filled in but names no item the items repository
 * can find. The attribute registers this check under adjust_item_exists for added and modified
 * items. The id is optional, so a blank value passes.
 */
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Inventory.Items.Repositories;

namespace CalvaTra.Core.Modules.Inventory.Items.Validation.Validators
{
    [Validator(
        identifier: "adjust_item_exists",
        description: "Verify Adjust Item exists",
        field: nameof(API.Validation.Models.ItemValidate.InventoryAdjustItemId),
        state: EntityState.Added | EntityState.Modified
    )]
    public class AdjustItemIdIsValid : IValidator<ItemValidate, ItemValidationContext>
    {
        private readonly IItemsRepository itemRepository;

        public AdjustItemIdIsValid(IItemsRepository itemRepository)
        {
            this.itemRepository = itemRepository;
        }

        public async Task<IValidationResult> Validate(
            ItemValidate item,
            ItemValidationContext context,
            string field,
            object config = null
        )
        {
            // IsNullOrWhitespace lets null, empty and whitespace-only ids through as success, so
            // only a supplied id is looked up.
            if (!item.InventoryAdjustItemId.IsNullOrWhitespace())
            {
                var itemExists = await itemRepository.GetById(item.InventoryAdjustItemId, true);

                if (itemExists is null)
                {
                    return new ValidationError("Invalid Adjust Item");
                }
            }

            return new ValidationSuccess();
        }
    }
}
