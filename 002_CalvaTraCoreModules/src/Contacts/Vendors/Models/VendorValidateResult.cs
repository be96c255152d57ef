/*
 * Validation outcome for a vendor, typed to carry a VendorResult.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Models
{
    public class VendorValidateResult : ValidateResult<Vendor, VendorResult>
    {
    }
}
