/*
 * Builds deferred work-order queries, either over every row or narrowed by a free-text search. The
 * search SQL and its parameters come from SuperSearchHelpers and run through FromSqlRaw.
 * GetQueryable is SearchBy with no term, so both paths share the same tracking option. Callers
 * compose and execute the returned query.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Lib.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.WorkOrders;
using HotChocolate;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;

namespace CalvaTra.Core.Modules.Sales.WorkOrders.Repositories
{
    public class WorkOrdersRepository : IWorkOrdersRepository, IEntityQueryableRepository<WorkOrder>
    {
        private readonly CompanyDbContext context;

        public WorkOrdersRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        public IQueryable<WorkOrder> GetQueryable(bool untracked = false)
        {
            return SearchBy(null, untracked);
        }

        /// <summary>
        /// A null, empty or whitespace-only term returns the unfiltered set. Any other term is
        /// turned into raw SQL, with its values passed as separate parameters.
        /// </summary>
        public IQueryable<WorkOrder> SearchBy([Service] String? searchBy, bool untracked = false)
        {
            IQueryable<WorkOrder> query;

            if (searchBy.IsNullOrWhitespace())
            {
                query = context.WorkOrder.AsQueryable();
            }
            else
            {
                SearchHelperResults searchResults = SuperSearchHelpers.GenerateSearchSql<WorkOrder>(context, searchBy!);
                query = context.WorkOrder.FromSqlRaw(searchResults.Sql, searchResults.Parameters);
            }

            // Applied after the branch so that both the plain and the raw-SQL query get it.
            if (untracked)
            {
                query = query.AsNoTracking();
            }

            return query;
        }
    }
}
