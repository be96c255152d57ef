/*
 * Checks that an item's AutoOrderItemId, when given, points to an item the items repository
 * returns, and fails with "Invalid Auto Order Item" otherwise. The attribute ties the check to
 * that field for added and modified items. The injected repository is the only state the validator
 * holds.
 */
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Inventory.Items.Repositories;

namespace CalvaTra.Core.Modules.Inventory.Items.Validation.Validators
{
    [Validator(
        identifier: "auto_order_item_id_exists",
        description: "Verify Auto Order Item Exists",
        field: nameof(ItemValidate.AutoOrderItemId),
        state: EntityState.Added | EntityState.Modified
    )]
    public class AutoOrderItemIdExists : IValidator<ItemValidate, ItemValidationContext>
    {
        private readonly IItemsRepository itemRepository;

        public AutoOrderItemIdExists(IItemsRepository itemRepository)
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
            // The check runs whenever AutoOrderItemId holds an id; null, empty or whitespace means
            // the item has no auto-order item.
            if (!item.AutoOrderItemId.IsNullOrWhitespace())
            {
                var itemExists = await itemRepository.GetById(item.AutoOrderItemId, true);

                // A null lookup result is the only failure case; any item returned counts as
                // valid, whatever its other fields hold.
                if (itemExists is null)
                {
                    return new ValidationError("Invalid Auto Order Item");
                }
            }

            return new ValidationSuccess();
        }
    }
}
