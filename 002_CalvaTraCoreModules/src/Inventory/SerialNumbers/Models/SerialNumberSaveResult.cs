/*
 * Provides the save result for serial numbers; it is built from a validate result by assigning
 * that result's Data, Result and Validation to a new instance.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Models
{
    public class SerialNumberSaveResult : SaveResult<SerialNumber, SerialNumberResult>
    {
        public static SerialNumberSaveResult FromValidateResult(
            SerialNumberValidateResult validateResult
        )
        {
            return new SerialNumberSaveResult
            {
                Data = validateResult.Data,
                Result = validateResult.Result,
                Validation = validateResult.Validation
            };
        }
    }
}
