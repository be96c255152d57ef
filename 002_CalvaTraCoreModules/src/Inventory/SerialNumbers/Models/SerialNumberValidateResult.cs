/*
 * Fixes the generic validate result to SerialNumber data with SerialNumberResult results.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Models
{
    public class SerialNumberValidateResult : ValidateResult<SerialNumber, SerialNumberResult>
    {
    }
}
