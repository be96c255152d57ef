/*
 * Gives an IQueryable of entities for callers to filter and compose.
 */
using System.Linq;

namespace CalvaTra.API.Lib.Database
{
    public interface IEntityQueryableRepository<TEntity>
    {
        IQueryable<TEntity> GetQueryable(bool untracked = false);
    }
}
