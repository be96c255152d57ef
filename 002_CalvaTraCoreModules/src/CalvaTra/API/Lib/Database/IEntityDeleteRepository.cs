/*
 * Deletes the given entity asynchronously and reports the outcome as a bool.
 */
using System.Threading.Tasks;

namespace CalvaTra.API.Lib.Database
{
    public interface IEntityDeleteRepository<TEntity>
    {
        Task<bool> Delete(TEntity entity);
    }
}
