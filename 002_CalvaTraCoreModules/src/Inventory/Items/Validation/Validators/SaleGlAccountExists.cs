/*
 * Ensures that an item's SaleGlAccountId, when set, names a GL account the account repository can
 * load, and fails the item with "Invalid Sale Gl Account" otherwise. Unlike the string-keyed
 * checks, this id is compared as a number, and both null and 0 mean no account.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Finance.GlAccounts.Repositories;

namespace CalvaTra.Core.Modules.Inventory.Items.Validation.Validators
{
    [Validator(
        identifier: "sale_gl_account_exists",
        description: "Verify Sale Gl Account Exists",
        field: nameof(ItemValidate.SaleGlAccountId),
        state: EntityState.Added | EntityState.Modified
    )]
    public class SaleGlAccountExists : IValidator<ItemValidate, ItemValidationContext>
    {
        private readonly GlAccountRepository glAccountRepository;

        public SaleGlAccountExists(GlAccountRepository glAccountRepository)
        {
            this.glAccountRepository = glAccountRepository;
        }

        public async Task<IValidationResult> Validate(
            ItemValidate item,
            ItemValidationContext context,
            string field,
            object config = null
        )
        {
            // Zero and null skip the lookup and succeed. Because null is excluded here, the cast
            // to long below cannot fail.
            if (item.SaleGlAccountId != 0 && item.SaleGlAccountId != null)
            {
                var accountExists = await glAccountRepository.GetById((long) item.SaleGlAccountId);

                if (accountExists is null)
                {
                    return new ValidationError(
                        "Invalid Sale Gl Account"
                    );
                }
            }

            return new ValidationSuccess();
        }
    }
}
