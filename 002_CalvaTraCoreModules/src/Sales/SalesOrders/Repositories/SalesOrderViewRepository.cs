/*
 * Gives read-only access to SalesOrderView rows. Queries run with AsNoTracking, so results are
 * detached, and no save or delete path exists. By default drafts are filtered out, while lookup by
 * id includes them.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.SalesOrders;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Sales.SalesOrders.Repositories
{
    public class SalesOrderViewRepository
    {
        private readonly CompanyDbContext context;

        public SalesOrderViewRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Results are not tracked, so changes made to them are not picked up by a later
        /// SaveChangesAsync on the context.
        /// </summary>
        public IQueryable<SalesOrderView> AsQueryable(Boolean includeDraft = false)
        {
            var query = context.SalesOrdersView.AsNoTracking();

            if (includeDraft == false)
            {
                query = query.Where(so => so.IsDraft == false);
            }

            return query;
        }

        /// <summary>
        /// Includes drafts, optionally loads line items, and returns null when no view row has this
        /// id.
        /// </summary>
        public async Task<SalesOrderView?> FindByIdAsync(Guid id, Boolean includeLineItems = false)
        {
            var query = AsQueryable(true);

            if (includeLineItems)
            {
                query = query.Include(so => so.LineItems);
            }

            return await query.FirstOrDefaultAsync(so => so.Id == id);
        }
    }
}
