/*
 * Tells asynchronously whether an entity with the given key exists.
 */
using System.Threading.Tasks;

namespace CalvaTra.API.Lib.Database
{
    public interface IEntityExistsRepository<TKey>
    {
        Task<bool> Exists(TKey id);
    }
}
