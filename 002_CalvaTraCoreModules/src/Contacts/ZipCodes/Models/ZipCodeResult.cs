using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Validation;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Models
{
    /// <summary>
    /// A loaded or new zip code.
    /// </summary>
    public class ZipCodeResult : GetResult<ZipCode, ZipCodeValidationContext>
    {
    }
}
