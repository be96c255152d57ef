/*
 * Holds the validated Board, its original result and the validation list, and is passed on to
 * saving.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Lumber;

namespace CalvaTra.Lumber.Models
{
    public class BoardValidateResult : ValidateResult<Board, BoardResult>
    {
    }
}
