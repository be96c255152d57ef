using CalvaTra.API.Lib.ActionResults;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.Names.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Customers.Models
{
    /// <summary>
    /// A loaded or new customer, with the lookup or creation result of its zip code and the new
    /// ship-to name made with it.
    /// </summary>
    public class CustomerResult : GetResult<Customer, CustomerValidationContext>
    {
        public ZipCodeResult ZipCodeResult { get; set; }
        public NameResult ShipToNameResult { get; set; }
    }
}
