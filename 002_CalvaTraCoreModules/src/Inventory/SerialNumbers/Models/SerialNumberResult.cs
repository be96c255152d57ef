/*
 * Binds the generic get result to SerialNumber entities and their validation context, adding no
 * members.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Models
{
    public class SerialNumberResult : GetResult<SerialNumber, SerialNumberValidationContext>
    {
    }
}
