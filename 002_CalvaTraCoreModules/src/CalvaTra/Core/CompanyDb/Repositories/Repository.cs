using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.CompanyDb.Repositories
{
    /// <summary>
    /// Reads and writes one entity set of a context; entities are found by their string Id.
    /// </summary>
    public class Repository<TEntity, TContext>
        where TEntity : class
        where TContext : DbContext
    {
        public readonly TContext context;

        public Repository(TContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// With attach false the results are not tracked.
        /// </summary>
        public IQueryable<TEntity> Get(bool attach = true)
        {
            var query = context.Set<TEntity>().AsQueryable();
            return attach ? query : query.AsNoTracking();
        }

        protected IQueryable<TEntity> GetByIdQuery(string id, bool attach = true)
        {
            return Get(attach).Where(e => EF.Property<string>(e, "Id") == id);
        }

        public virtual async Task<TEntity> GetByIdAsync(string id, bool attach = true)
        {
            return await GetByIdQuery(id, attach).FirstOrDefaultAsync();
        }

        public async Task<TEntity> AddAsync(TEntity entity, bool save = true)
        {
            context.Add(entity);
            if (save)
            {
                await context.SaveChangesAsync();
            }
            return entity;
        }

        /// <summary>
        /// An instance of the entity already read in this context under the same key takes the
        /// values of the given one and is returned. With detach true the saved entity is no
        /// longer tracked.
        /// </summary>
        public async Task<TEntity> UpdateAsync(TEntity entity, bool save = true, bool detach = false)
        {
            var entry = context.Entry(entity);
            var key = entry.Metadata.FindPrimaryKey().Properties.Select(p => (p.Name, entry.Property(p.Name).CurrentValue)).ToList();
            var tracked = context.ChangeTracker.Entries<TEntity>().FirstOrDefault(e => e.Entity != entity && key.All(k => Equals(e.Property(k.Name).CurrentValue, k.CurrentValue)));
            if (tracked != null)
            {
                tracked.CurrentValues.SetValues(entity);
                entity = tracked.Entity;
            }
            else
            {
                context.Update(entity);
            }
            if (save)
            {
                await context.SaveChangesAsync();
            }
            if (detach)
            {
                context.Entry(entity).State = EntityState.Detached;
            }
            return entity;
        }

        public async Task DeleteAsync(TEntity entity, bool save = true)
        {
            context.Remove(entity);
            if (save)
            {
                await context.SaveChangesAsync();
            }
        }

        public async Task DeleteAsync(string id, bool save = true)
        {
            await DeleteAsync(await GetByIdAsync(id), save);
        }

        public Task<int> SaveChangesAsync()
        {
            return context.SaveChangesAsync();
        }
    }
}
