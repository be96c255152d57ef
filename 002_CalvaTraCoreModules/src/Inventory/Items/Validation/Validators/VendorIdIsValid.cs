/*
 * Rejects an added or modified item whose VendorId is filled in but matches no vendor returned by
 * the injected vendors repository. A null, empty or whitespace VendorId is treated as having no
 * vendor and passes, so the check only constrains supplied ids.
 */
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.Vendors.Repositories;

namespace CalvaTra.Core.Modules.Inventory.Items.Validation.Validators
{
    [Validator(
        identifier: "item_vendor_exists",
        description: "Verify Item Vendor exists",
        field: nameof(ItemValidate.VendorId),
        state: EntityState.Added | EntityState.Modified
    )]
    public class VendorIdIsValid : IValidator<ItemValidate, ItemValidationContext>
    {
        private readonly IVendorsRepository vendorRepository;

        public VendorIdIsValid(IVendorsRepository vendorRepository)
        {
            this.vendorRepository = vendorRepository;
        }

        public async Task<IValidationResult> Validate(
            ItemValidate item,
            ItemValidationContext context,
            string field,
            object config = null
        )
        {
            if (!item.VendorId.IsNullOrWhitespace())
            {
                var vendorExists = await vendorRepository.GetById(item.VendorId, true);

                // Any non-null vendor returned counts as existing; only a missing vendor produces
                // "Invalid Item Vendor".
                if (vendorExists is null)
                {
                    return new ValidationError("Invalid Item Vendor");
                }
            }

            return new ValidationSuccess();
        }
    }
}
