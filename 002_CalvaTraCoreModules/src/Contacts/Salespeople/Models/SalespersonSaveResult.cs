using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Models
{
    public class SalespersonSaveResult : SaveResult<Salesperson, SalespersonResult>
    {
        /// <summary>
        /// Copies data, result and validation as they are, for a skipped save and after a save.
        /// </summary>
        public static SalespersonSaveResult FromValidationResult(SalespersonValidateResult validateResult)
        {
            return new SalespersonSaveResult
            {
                Data = validateResult.Data,
                Result = validateResult.Result,
                Validation = validateResult.Validation
            };
        }
    }
}
