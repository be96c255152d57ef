/*
 * Save outcome for a vendor. FromValidationResult copies the validated data, the original result
 * and the validation list, so a rejected save reports the same details.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Models
{
    public class VendorSaveResult : SaveResult<Vendor, VendorResult>
    {
        public static VendorSaveResult FromValidationResult(VendorValidateResult validateResult)
        {
            return new VendorSaveResult
            {
                Data = validateResult.Data,
                Result = validateResult.Result,
                Validation = validateResult.Validation
            };
        }
    }
}
