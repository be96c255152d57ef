using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Models
{
    /// <summary>
    /// Validation outcome for a zip code; Data stays null when validation fails.
    /// </summary>
    public class ZipCodeValidationResult : ValidateResult<ZipCode, ZipCodeResult>
    {
    }
}
