/*
 * Exposes salesperson commission rows as a queryable that callers can compose further. Tracking
 * can optionally be disabled, and results are ordered by salesperson, then by category.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Salespeople;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Repositories
{
  public class SalesPersonCommissionRepository : ISalespersonCommissionRepository, IEntityQueryableRepository<SalespersonCommission>
  {
    private readonly CompanyDbContext context;

    public SalesPersonCommissionRepository(CompanyDbContext context)
    {
      this.context = context;
    }

    public IQueryable<SalespersonCommission> GetQueryable(bool untracked = false)
    {
      IQueryable<SalespersonCommission> commission = context.SalespersonCommission.AsQueryable();

      if (untracked)
      {
        commission = commission.AsNoTracking();
      }

      // Ordering is applied last, so tracked and untracked queries come back in the same order.
      return commission.OrderBy(c => c.SalespersonId).ThenBy(c => c.Category);
    }
  }
}
