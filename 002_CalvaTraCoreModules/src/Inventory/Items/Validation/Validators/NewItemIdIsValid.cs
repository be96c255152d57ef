/*
 * Validates NewItemId on added or modified items by loading the referenced item through the
 * injected repository and returning an error when none comes back. It follows the same pattern as
 * the other item-reference validators, so a blank id is accepted without a lookup.
 */
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Inventory.Items.Repositories;

namespace CalvaTra.Core.Modules.Inventory.Items.Validation.Validators
{
    [Validator(
        identifier: "new_item_exists",
        description: "Verify New Item exists",
        field: nameof(ItemValidate.NewItemId),
        state: EntityState.Added | EntityState.Modified
    )]
    public class NewItemIdIsValid : IValidator<ItemValidate, ItemValidationContext>
    {
        private readonly IItemsRepository itemRepository;

        public NewItemIdIsValid(IItemsRepository itemRepository)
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
            if (!item.NewItemId.IsNullOrWhitespace())
            {
                var itemExists = await itemRepository.GetById(item.NewItemId, true);

                // GetById yielding null means no item has that id, so the save is refused with
                // "Invalid New Item".
                if (itemExists is null)
                {
                    return new ValidationError("Invalid New Item");
                }
            }

            return new ValidationSuccess();
        }
    }
}
