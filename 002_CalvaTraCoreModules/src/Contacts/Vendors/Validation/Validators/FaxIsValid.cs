/*
 * Checks a vendor's fax number with the phone-number rules inherited from PhoneNumberValidateBase,
 * reporting under the Fax field.
 */
namespace CalvaTra.Core.Modules.Contacts.Vendors.Validation.Validators;

using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.Validators;
using CalvaTra.DataModels.Contacts;

using System.Threading.Tasks;

[Validator("fax#_is_valid", "Verify Fax# is valid", field: nameof(Vendor.Fax))]
public class FaxIsValid : PhoneNumberValidateBase, IValidator<VendorValidate, VendorValidationContext>
{
    public Task<IValidationResult> Validate(VendorValidate vendor, VendorValidationContext context, string field,
        object config = null)
    {
        // The field and config arguments are ignored; the value and field name always come from
        // vendor.Fax.
        return Task.FromResult<IValidationResult>(PhoneNumberValidate(vendor.Fax, nameof(Vendor.Fax)));
    }
}
