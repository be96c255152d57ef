/*
 * Checks a customer's tax status by passing the customer's zip code and tax status to the shared
 * tax-status check in its base class. That base class receives the zip code repository and items
 * service from this constructor. The static Descriptor describes this check to the validation
 * framework.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.Validators;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Repositories;
using CalvaTra.Core.Modules.Inventory.Items.Services;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Customers.Validation.Validators
{
    public class SalesTaxStatusHasValidValue : SalesTaxStatusHasValidValueBase<CustomerValidate, CustomerValidationContext>
    {
        public static ValidatorDescriptor Descriptor
        {
            get
            {
                // A new descriptor instance is built on every read of this property.
                return new ValidatorDescriptor(
                    "tax_status_valid",
                    "Tax Status has valid value",
                    null,
                    true,
                    true,
                    "TaxStatus",
                    "Verifies that the Tax Status has a valid value.");
            }
        }

        public SalesTaxStatusHasValidValue(IZipCodesRepository zipCodesRepository, IItemsService itemsService) : base(zipCodesRepository, itemsService) { }

        public override Task<IValidationResult> Validate(CustomerValidate data, CustomerValidationContext context, string field= null, object config= null)
        {
            // The field and config arguments are ignored, so every call checks the same two values
            // from data.
            return this.ValidateValues(data.ZipCode, data.TaxStatus);
        }
    }
}
