/*
 * Wraps a Board with its entity state and produces a BoardValidationContext for validation.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.API.Validation;
using CalvaTra.DataModels.Lumber;
using CalvaTra.Lumber.Validation;

namespace CalvaTra.Lumber.Models
{
    public class BoardResult : GetResult<Board, BoardValidationContext> 
    {
    }
}
