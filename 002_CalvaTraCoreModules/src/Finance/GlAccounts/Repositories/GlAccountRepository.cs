/*
 * Reads GL accounts and their view from the injected company context. Account queries go through
 * GetQueryable, which turns off tracking only when asked.
 */
using System.Linq;

namespace CalvaTra.Core.Modules.Finance.GlAccounts.Repositories;

using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Accounts;

using Microsoft.EntityFrameworkCore;

using System.Collections.Generic;
using System.Threading.Tasks;

public class GlAccountRepository : IEntityGetRepository<GlAccount, long>, IEntityQueryableRepository<GlAccount>
{
    private readonly CompanyDbContext context;

    public GlAccountRepository(CompanyDbContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Returns null when no account has the id.
    /// </summary>
    public async Task<GlAccount> GetById(long id, bool untracked = false) =>
        await GetQueryable(untracked: untracked).FirstOrDefaultAsync(a => a.Id == id);

    /// <summary>
    /// ids.Contains becomes a set filter in the query; an empty ids gives an empty array.
    /// </summary>
    public async Task<IEnumerable<GlAccount>> GetByIds(IEnumerable<long> ids, bool untracked = false) =>
        await GetQueryable(untracked).Where(a => ids.Contains(a.Id)).ToArrayAsync();

    public IQueryable<GlAccount> GetQueryable(bool untracked = false)
    {
        var entities = context.GlAccount.AsQueryable();

        if (untracked)
        {
            entities = entities.AsNoTracking();
        }

        return entities;
    }

    /// <summary>
    /// The view is always read untracked; there is no tracked option.
    /// </summary>
    public IQueryable<GlAccountView> GetViewQueryable()
    {
        return context.GlAccountView.AsNoTracking();
    }
}
