/*
 * Exposes salesperson commissions as a query, optionally untracked, that callers filter and run.
 */
using System.Linq;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Repositories
{
    public interface ISalespersonCommissionRepository
    {
        IQueryable<SalespersonCommission> GetQueryable(bool untracked = false);
    }
}
