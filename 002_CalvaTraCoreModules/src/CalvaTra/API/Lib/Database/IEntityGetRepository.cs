using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaTra.API.Lib.Database
{
    /// <summary>
    /// Loads entities by key; untracked results are not tracked by the context.
    /// </summary>
    public interface IEntityGetRepository<TEntity, TKey>
    {
        Task<TEntity> GetById(TKey id, bool untracked = false);
        Task<IEnumerable<TEntity>> GetByIds(IEnumerable<TKey> ids, bool untracked = false);
    }
}
