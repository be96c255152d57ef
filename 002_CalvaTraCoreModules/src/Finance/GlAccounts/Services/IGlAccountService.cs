/*
 * Reads GL accounts: one result by numeric id, possibly null, and a queryable of account views.
 */
using CalvaTra.Core.Modules.Finance.GlAccounts.Models;
using CalvaTra.DataModels.Accounts;

namespace CalvaTra.Core.Modules.Finance.GlAccounts.Services;

public interface IGlAccountService
{
    Task<GlAccountResult?> GetById(long id, bool untracked = false);

    IQueryable<GlAccountView> GetQueryable();
}
