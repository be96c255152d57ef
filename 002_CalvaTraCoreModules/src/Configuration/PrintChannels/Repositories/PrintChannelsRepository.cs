/*
 * Data access for print channels over the company database context. SearchBy is the one query
 * builder: GetQueryable and GetByIds go through it, and each read can skip change tracking. Add
 * only stages an entity, and nothing reaches the database until Save or Delete calls
 * SaveChangesAsync on the same context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Reports;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Repositories
{
    internal class PrintChannelsRepository : IPrintChannelsRepository
    {
        private readonly CompanyDbContext context;

        public PrintChannelsRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        public void Add(PrintChannel printChannel)
        {
            this.context.PrintChannels.Add(printChannel);
        }

        /// <summary>
        /// Commits every pending change on the context, not only the given channel. It returns true
        /// when at least one row was written, so saving an unchanged entity gives false.
        /// </summary>
        public async Task<bool> Save(PrintChannel printChannel)
        {
            return await context.SaveChangesAsync() > 0;
        }


        public Task<PrintChannel> GetById(int id, bool untracked = false)
        {
            var query = context.PrintChannels.AsQueryable();
            
            if (untracked) query = query.AsNoTracking();
            return query.FirstOrDefaultAsync(i => i.Id == id);
        }


        public async Task<IEnumerable<PrintChannel>> GetByIds(IEnumerable<int> ids,bool untracked = false)
        {
            // An empty ids sequence gives an empty list; Contains is translated into an IN filter
            // on Id.
            return await GetQueryable(untracked).Where(p => ids.Contains(p.Id)).ToListAsync();
        }
        

        public IQueryable<PrintChannel> GetQueryable(bool untracked = false)
        {
            return SearchBy(null, untracked);
        }

        public IQueryable<PrintChannel> SearchBy(string searchBy, bool untracked = false)
        {
            IQueryable<PrintChannel> query;
            // A null, empty or whitespace term returns the whole table. Any other term is turned
            // into parameterized raw SQL by SuperSearchHelpers and run through FromSqlRaw.
            if (searchBy.IsNullOrWhitespace())
            {
                query = context.PrintChannels.AsQueryable();
            }
            else
            {
                var searchResults = SuperSearchHelpers.GenerateSearchSql<PrintChannel>(context, searchBy);
                query = context.PrintChannels.FromSqlRaw(searchResults.Sql, searchResults.Parameters);

            }

            if (untracked) query = query.AsNoTracking();
            return query;


        }

        public EntityChangedFields ChangedFields(PrintChannel name)
        {
            throw new System.NotImplementedException();
        }

        public Task BeginTransaction()
        {
            throw new System.NotImplementedException();
        }

        public async Task<bool> Delete(PrintChannel printChannel)
        {
            // Ids 1 to 16 are reserved, and deleting one throws before anything is removed. For
            // example, Id 16 throws, while Id 17 is removed and saved at once.
            if (printChannel.Id <= 16) throw new System.InvalidOperationException(printChannel.Name + " is a special use case channel. Cannot delete a print channel with an Id equal to or less than 16");
            this.context.PrintChannels.Remove(printChannel);
            await context.SaveChangesAsync();
            return true;
        }
    }
}    
