/*
 * Builds the outcome of saving a name by copying the data, result and validation of an earlier
 * validation step.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Contacts.Names.Validation;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Names.Models
{
    public class NameSaveResult : SaveResult<Name, NameResult>
    {
        /// <summary>
        /// Called both when saving is skipped and after a successful save.
        /// </summary>
        public static NameSaveResult FromValidationResult(NameValidateResult validateResult)
        {
            return new NameSaveResult
            {
                Data = validateResult.Data,
                Result = validateResult.Result,
                Validation = validateResult.Validation
            };
        }
    }
}
