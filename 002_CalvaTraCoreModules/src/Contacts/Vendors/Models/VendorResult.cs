/*
 * Vendor read result that also carries the vendor's zip code as a result of its own, whose state
 * tells validation whether the zip code is new.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Contacts.Vendors.Events;
using CalvaTra.Core.Modules.Contacts.Vendors.Validation;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Models
{
    public class VendorResult : GetResult<Vendor, VendorValidationContext>
    {
        public ZipCodeResult? ZipCodeResult { get; set; }
    }
}
