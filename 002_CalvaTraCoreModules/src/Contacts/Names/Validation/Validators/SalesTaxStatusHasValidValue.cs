/*
 * Checks a name record's tax status by passing its zip code and tax status to the shared
 * base-class check, which receives the zip-code repository and items service from this
 * constructor.
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.Validators;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Repositories;
using CalvaTra.Core.Modules.Inventory.Items.Services;

namespace CalvaTra.Core.Modules.Contacts.Names.Validation.Validators
{
    public class SalesTaxStatusHasValidValue : SalesTaxStatusHasValidValueBase<NameValidate, NameValidationContext>
    {
        /// <summary>
        /// Expression-bodied, so each read builds a new descriptor with the identifier
        /// tax_status_valid.
        /// </summary>
        public static ValidatorDescriptor Descriptor =>
            new ValidatorDescriptor("tax_status_valid", "Tax Status has valid value", null, true, true, "TaxStatus",
                "Verifies that the Tax Status has a valid value.");

        public SalesTaxStatusHasValidValue(IZipCodesRepository zipCodesRepository, IItemsService itemsService) : base(
            zipCodesRepository, itemsService)
        {
        }

        /// <summary>
        /// Only the record's ZipCode and TaxStatus reach the base check; context, field and config
        /// are ignored.
        /// </summary>
        public override Task<IValidationResult> Validate(NameValidate data, NameValidationContext context,
            string field = null, object config = null) =>
            ValidateValues(data.ZipCode, data.TaxStatus);
    }
}
