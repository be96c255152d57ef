/*
 * Reads and writes sales orders through one shared CompanyDbContext. AsQueryable hides draft
 * orders unless asked not to. FindByIdAsync builds on it with drafts included, and DeleteAsync
 * uses FindByIdAsync to load an order before removing it. SaveAsync commits every pending change
 * in the context, not just the given order, so edits made through other repositories sharing it
 * are written too.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.SalesOrders;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Sales.SalesOrders.Repositories
{
    public class SalesOrderRepository
    {
        private readonly CompanyDbContext context;

        public SalesOrderRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The query is tracked, so orders it returns can be edited and then persisted with
        /// SaveAsync on this same context.
        /// </summary>
        public IQueryable<SalesOrder> AsQueryable(Boolean includeDraft = false)
        {
            var query = context.SalesOrders.AsQueryable();

            if (includeDraft == false)
            {
                query = query.Where(so => so.IsDraft == false);
            }

            return query;
        }

        /// <summary>
        /// Drafts are included so a draft order can still be fetched by id; returns null when no
        /// row matches.
        /// </summary>
        public async Task<SalesOrder?> FindByIdAsync(Guid id, Boolean includeLineItems = false)
        {
            var query = AsQueryable(true);

            if (includeLineItems)
            {
                query = query.Include(so => so.LineItems);
            }

            return await query.FirstOrDefaultAsync(so => so.Id == id);
        }

        /// <summary>
        /// Returns true only when SaveChangesAsync reports at least one written row, so saving an
        /// order with no changes returns false.
        /// </summary>
        public async Task<Boolean> SaveAsync(SalesOrder salesOrder, Boolean isNew = false)
        {
            if (isNew) { context.SalesOrders.Add(salesOrder); }

            return await context.SaveChangesAsync() > 0;
        }

        /// <summary>
        /// Returns false without writing when the id is unknown; otherwise true, whatever row count
        /// the save reports.
        /// </summary>
        public async Task<Boolean> DeleteAsync(Guid id)
        {
            var salesOrder = await FindByIdAsync(id);

            if (salesOrder == null)
            {
                return false;
            }

            context.Remove(salesOrder);
            await context.SaveChangesAsync();

            return true;
        }
    }
}
