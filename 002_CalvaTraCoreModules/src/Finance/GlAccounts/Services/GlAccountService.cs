/*
 * Fetches single GL accounts as result wrappers and exposes the untracked account view for
 * querying, both through GlAccountRepository.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Finance.GlAccounts.Models;
using CalvaTra.Core.Modules.Finance.GlAccounts.Repositories;
using CalvaTra.DataModels.Accounts;

namespace CalvaTra.Core.Modules.Finance.GlAccounts.Services;

public class GlAccountService : IGlAccountService
{
    private readonly GlAccountRepository repo;

    public GlAccountService(GlAccountRepository repo)
    {
        this.repo = repo;
    }

    public async Task<GlAccountResult> GetById(long id, bool untracked = false)
    {
        var entity = await repo.GetById(id, untracked);
        // A found account is wrapped with State Default. A missing one gives null rather than an
        // empty result, so callers must check for it.
        return entity != null
            ? new GlAccountResult
            {
                State = EntityState.Default,
                Data = entity
            }
            : null;
    }

    /// <summary>
    /// Returns the view rather than the GlAccount table.
    /// </summary>
    public IQueryable<GlAccountView> GetQueryable()
    {
        return repo.GetViewQueryable();
    }
}
