/*
 * Persists and queries Device entities through the application's EF Core context. Add only queues
 * a new device in the change tracker, while Save and Delete write to the database at once through
 * SaveChangesAsync. GetById, GetByIds and GetQueryable build on SearchBy, which returns either the
 * full Devices set or a raw SQL search, optionally untracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Database.Models;
using CalvaTra.Core.Lib.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Devices.Repositories
{
    internal class DevicesRepository : IDevicesRepository
    {
        private readonly ApplicationDbContext context;

        public DevicesRepository(
            ApplicationDbContext applicationDb)
        {
            context = applicationDb;
        }

        public IQueryable<Device> AsQueryable()
        {
            return context.Devices.AsQueryable();
        }

        public async Task<Device> GetByIdAsync(Guid id)
        {
            return await context.Devices.FindAsync(id);
        }
        
        public async Task<bool> Save(Device device)
        {
            // True when the context is not yet tracking a device with this Id. A device that is
            // already tracked, such as one queued by Add, skips the branch below, so
            // SaveChangesAsync writes it with only Updated changed.
            var existingEntity = context.Devices.Local.FirstOrDefault(d => d.Id == device.Id) == null;
            // Added and Updated get the same local timestamp when a new device is added here.
            var now = DateTime.Now;
            
            device.Updated = now;
            if (existingEntity)
            {
                // The existence check is untracked, so the lookup does not attach a second
                // instance with the same Id. An existing row is then attached with Update, which
                // marks every column as modified.
                if (await context.Devices.AsNoTracking().AnyAsync(d => d.Id == device.Id))
                {
                    context.Devices.Update(device);
                }
                else
                {
                    device.Added = now;
                    await context.Devices.AddAsync(device);
                }
            }
            await context.SaveChangesAsync();
            return true;
        }
        
        public async Task<bool> Delete(Device device)
        {
            context.Devices.Remove(device);
            await context.SaveChangesAsync();
            return true;
        }

        public async Task<Device> GetById(Guid id, bool untracked = false)
        {
            var device = await GetQueryable(untracked).FirstOrDefaultAsync(d => d.Id == id);
            if (device == null) return null;
            return device;
        }

        public async Task<IEnumerable<Device>> GetByIds(IEnumerable<Guid> ids, bool untracked = false)
        {
            return await GetQueryable(untracked).Where(p => ids.Contains(p.Id)).ToListAsync();
        }

        /// <summary>
        /// Only queues the insert. Nothing reaches the database until SaveChangesAsync runs, for
        /// example through Save.
        /// </summary>
        public async Task Add(Device entity)
        {
            await  context.Devices.AddAsync(entity);
        }

        public IQueryable<Device> GetQueryable(bool untracked = false)
        {
            return SearchBy(null, untracked);
        }

        public IQueryable<Device> SearchBy(string searchBy, bool untracked = false)
        {
            IQueryable<Device> query;
            // A null or whitespace term, as GetQueryable passes, means no filter.
            if (searchBy.IsNullOrWhitespace())
            {
                query = context.Devices.AsQueryable();
            }
            else
            {
                // The generated SQL goes to FromSqlRaw with its parameter list. Later LINQ
                // operators, such as the Id filters in GetById, are composed on top of it.
                var searchResults = SuperSearchHelpers.GenerateSearchSql<Device>(context,searchBy);
                query = context.Devices.FromSqlRaw(searchResults.Sql, searchResults.Parameters);
            }

            if (untracked) query = query.AsNoTracking();
            return query;
        }
    }
}
