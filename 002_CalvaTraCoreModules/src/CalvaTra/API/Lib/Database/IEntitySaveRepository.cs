using System.Threading.Tasks;

namespace CalvaTra.API.Lib.Database
{
    /// <summary>
    /// Adds and saves entities. Add only tracks the entity; Save writes the pending changes and
    /// commits a transaction the repository began.
    /// </summary>
    public interface IEntitySaveRepository<TEntity>
    {
        void Add(TEntity entity);
        Task<bool> Save(TEntity entity);
        EntityChangedFields ChangedFields(TEntity entity);
        Task BeginTransaction();
    }
}
