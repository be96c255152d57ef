/*
 * Serves the GraphQL sales order list and single-order queries from SalesOrderService's queryable.
 * HotChocolate applies paging, projection, filtering and sorting on top of the returned
 * IQueryable. Both queries go through filterForWebStoreId, which narrows results to the request's
 * web store when one is present and turns off change tracking.
 */
using System;
using System.Linq;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Descriptors;
using CalvaTra.WebServer.Modules.Sales.SalesOrders.Services;
using CalvaTra.DataModels.SalesOrders;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL
{
    [ExtendObjectType(Name = "Query")]
    public class SalesOrderQueries
    {
        /// <summary>
        /// A page defaults to 50 orders and is capped at 100, and the total count of matching
        /// orders is included.
        /// </summary>
        [Authorize(Policy = "Sales.SalesOrders.View")]
        [UsePaging(MaxPageSize = 100, DefaultPageSize = 50, IncludeTotalCount = true)]
        [UseProjection]
        [UseFiltering(typeof(SalesOrderFilterDescriptor))]
        [UseSorting(typeof(SalesOrderSortDescriptor))]
        public IQueryable<SalesOrderView> SalesOrders([Service] SalesOrderService service, 
            [Service] IHttpContextAccessor accessor,
            bool includeDraft = false)
        {
            return filterForWebStoreId(service, accessor, includeDraft);
        }

        /// <summary>
        /// The helper is called without includeDraft, so false is passed on to AsQueryable for
        /// single lookups.
        /// </summary>
        [Authorize(Policy = "Sales.SalesOrders.View")]
        [UseFirstOrDefault]
        [UseProjection]
        public IQueryable<SalesOrderView> SalesOrder(Guid id, 
                                [Service] SalesOrderService service, 
                                [Service] IHttpContextAccessor accessor)
        {
            // UseFirstOrDefault turns this filtered query into one order, or null when nothing
            // matches, including an order from another store.
            return filterForWebStoreId(service, accessor).Where(s => s.Id == id);
        }

        private static IQueryable<SalesOrderView> filterForWebStoreId(SalesOrderService service, 
            IHttpContextAccessor accessor,
            bool includeDraft = false)
        {
            // Filtering here happens before HotChocolate's own filters, so a client cannot widen
            // results past its store.
            IQueryable<SalesOrderView> query = service.AsQueryable(includeDraft);
            Guid? webStoreId = WebStoreHelpers.GetWebStoreId(accessor);

            if (webStoreId != null)
                query = query.Where(s => s.WebStoreId == webStoreId);

            // Results are returned without change tracking.
            return query.AsNoTracking();
        }
    }
}
