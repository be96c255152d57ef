/*
 * Adds a bankAccounts query, guarded by BankStatementReconciliationRead. It returns untracked GL
 * accounts whose Statement1Type is "B" or "C", with client filtering and sorting applied on top.
 * No paging is applied, so the whole matching set is returned.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Accounts;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace CalvaTra.WebServer.Modules.Finance.Accounts
{
    [ExtendObjectType("Query")]
    public class AccountQueries
    {
        [Authorize(Policy = "BankStatementReconciliationRead")]
        [UseFiltering]
        [UseSorting]
        public IQueryable<GlAccount> BankAccounts(
            [Service] ICompanyDbContextFactory factory)
        {
            var result = factory.CreateDbContext().GlAccount
                .Where(a => a.Statement1Type == "B" || a.Statement1Type == "C")
                .AsNoTracking();

            return result;
        }
    }
}
