using CalvaTra.DataModels.Lumber;
using CalvaTra.Lumber.Models;

namespace CalvaTra.Lumber.Services
{
    /// <summary>
    /// Board intake: New stages a board, ValidateAndSave writes it when it is valid.
    /// </summary>
    public interface IBoardsService
    {
        Task<BoardResult> New(Board board);
        Task<BoardSaveResult> ValidateAndSave(BoardResult boardResult);
    }
}
