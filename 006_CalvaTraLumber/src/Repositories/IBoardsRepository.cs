using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Lumber;

namespace CalvaTra.Lumber.Repositories
{
    /// <summary>
    /// Adds, saves and deletes boards of the company database.
    /// </summary>
    public interface IBoardsRepository : IEntitySaveRepository<Board>, IEntityDeleteRepository<Board>
    {
    }
}
