/*
 * Loads customer type records from the company database context, either one by id or a set by ids.
 * Both methods start from the same query and add AsNoTracking only when untracked is true, so by
 * default the returned entities are tracked by the context the caller shares with this repository.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.CustomerTypes.Repositories
{
    public class CustomerTypeRepository : ICustomerTypeRepository
    {
        readonly CompanyDbContext context;

        public CustomerTypeRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        public async Task<CustomerType> GetById(string id, bool untracked = false)
        {
            var query = context.CustomerType.AsQueryable();

            if (untracked)
                query = query.AsNoTracking();

            // Returns null when no record has a matching id.
            return await query.FirstOrDefaultAsync(ct => ct.Id == id);
        }

        public async Task<IEnumerable<CustomerType>> GetByIds(IEnumerable<string> ids, bool untracked = false)
        {
            var query = context.CustomerType.AsQueryable();

            if (untracked)
                query = query.AsNoTracking();

            // Ids with no matching record are simply absent, so the list can be shorter than ids.
            return await query.Where(t => ids.Contains(t.Id)).ToListAsync();
        }
    }
}
