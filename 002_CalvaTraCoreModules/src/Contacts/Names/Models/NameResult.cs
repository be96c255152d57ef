/*
 * Result of loading or creating a name, with the resolved zip code's result alongside it.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Contacts.Names.Validation;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Names.Models
{
    public class NameResult : GetResult<Name, NameValidationContext>
    {
        public ZipCodeResult ZipCodeResult { get; set; }
    }
}
