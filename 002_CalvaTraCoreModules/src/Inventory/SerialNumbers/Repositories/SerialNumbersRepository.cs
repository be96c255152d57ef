/*
 * Reads and writes SerialNumber rows through one injected CompanyDbContext, so all methods share
 * its change tracker. Add only stages an entity, which reaches the database when Save or Delete
 * calls SaveChangesAsync. That call flushes every pending change on the context. Passing untracked
 * as true makes reads skip change tracking.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Items;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Repositories
{
    public class SerialNumbersRepository : ISerialNumbersRepository
    {
        private readonly CompanyDbContext context;

        public SerialNumbersRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        public void Add(SerialNumber serialNumber)
        {
            context.SerialNumber.Add(serialNumber);
        }

        /// <summary>
        /// The argument is not used. The result is true only if at least one row was written, so
        /// calling this with nothing pending returns false.
        /// </summary>
        public async Task<bool> Save(SerialNumber serialNumber)
        {
            return await context.SaveChangesAsync() > 0;
        }

        public async Task<SerialNumber?> GetById(string id, bool untracked = false)
        {
            var query = context.SerialNumber.AsQueryable();

            if (untracked)
            {
                query = query.AsNoTracking();
            }

            return await query.FirstOrDefaultAsync(i => i.Id == id);
        }


        public async Task<IEnumerable<SerialNumber>> GetByIds(
            IEnumerable<string> ids,
            bool untracked = false
        )
        {
            var query = context.SerialNumber.AsQueryable();

            if (untracked)
            {
                query = query.AsNoTracking();
            }

            return await query.Where(i => ids.Contains(i.Id)).ToListAsync();
        }

        public IQueryable<SerialNumber> GetQueryable(bool untracked = false)
        {
            return untracked ? context.SerialNumber.AsNoTracking() : context.SerialNumber.AsQueryable();
        }

        public async Task<bool> Delete(SerialNumber entity)
        {
            // Only an entity the context already tracks can be removed. One loaded with untracked
            // set, or never loaded, returns false with no database call.
            if (!context.SerialNumber.Local.Contains(entity)) return false;

            context.SerialNumber.Remove(entity);
            return await context.SaveChangesAsync() > 0;
        }
    }
}
