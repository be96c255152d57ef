/*
 * Outcome of saving a board. FromValidateResult copies the data, wrapped result and validation
 * list unchanged, whether or not the save ran.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Lumber;

namespace CalvaTra.Lumber.Models
{
    public class BoardSaveResult : SaveResult<Board, BoardResult>
    {
        public static BoardSaveResult FromValidateResult(BoardValidateResult validateResult)
        {
            var result = new BoardSaveResult();
            result.Data = validateResult.Data;
            result.Result = validateResult.Result;
            result.Validation = validateResult.Validation;
            return result;
        }
    }
}
