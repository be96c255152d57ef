/*
 * Lists web stores and fetches one by id, each call using a new context. A request that carries a
 * web store id sees only that store. The list is filtered to it, and a single lookup of any other
 * id throws ArgumentException.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Exceptions;
using CalvaTra.DataModels.SalesOrders;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL
{
    [ExtendObjectType(Name = "Query")]
    public class WebStoreQueries
    {
        /// <summary>
        /// Sorting is applied by HotChocolate to the IQueryable returned here, after the store
        /// filter.
        /// </summary>
        [Authorize(Policy = "Sales.WebStores.View")]
        [UseSorting]
        public IQueryable<WebStore> WebStores([Service] ICompanyDbContextFactory factory,
            [Service] IHttpContextAccessor accessor)
        {
            var context = factory.CreateDbContext();
            IQueryable<WebStore> query = context.WebStores.AsNoTracking();

            Guid? webStoreId = WebStoreHelpers.GetWebStoreId(accessor);

            // With a store id, the list holds at most that one store.
            if (webStoreId != null)
                query = query.Where(ws => ws.Id == webStoreId);

            return query;
        }

        [Authorize(Policy = "Sales.WebStores.View")]
        public async Task<WebStore> WebStore(Guid id, 
                                [Service] ICompanyDbContextFactory factory,
                                [Service] IHttpContextAccessor accessor)
        {
            Guid? webStoreId = WebStoreHelpers.GetWebStoreId(accessor);
            
            // This check runs before any database access, so a mismatched id never reaches the
            // context.
            if (webStoreId != null && webStoreId != id)
                throw new ArgumentException($"Invalid web store id '{id}'");

            var context = factory.CreateDbContext();
            // The result is null when no store has this id.
            return await context.WebStores.FindAsync(id);
        }
    }
}
