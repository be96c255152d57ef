/*
 * Exposes GraphQL mutations that add, update and delete sales orders through SalesOrderService,
 * each behind its own authorization policy. When WebStoreHelpers returns a web store id for the
 * request, the order is tied to that store. Add stamps the id on the input. Update and delete
 * first load the order and report it as not found if it belongs to another store. Update loads the
 * stored view, overwrites it from the input with SalesOrderInputMapper and saves it, so the lookup
 * must come before the mapping.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Exceptions;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Descriptors;
using CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Inputs;
using CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Mappers;
using CalvaTra.WebServer.Modules.Sales.SalesOrders.Services;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL
{
    [ExtendObjectType(Name = "Mutation")]
    public class SalesOrderMutations
    {
        [Authorize(Policy = "Sales.SalesOrders.Add")]
        public Task<SalesOrderView> SalesOrderAdd(SalesOrderAddInput input,
                                [Service] SalesOrderService salesOrderService,
                                [Service] SalesOrderInputMapper mapper,
                                [Service] IHttpContextAccessor accessor)
        {
            // If a store id is present, it replaces whatever WebStoreId the client sent. If not,
            // the input's own value is kept.
            Guid? webStoreId = WebStoreHelpers.GetWebStoreId(accessor);

            if (webStoreId != null)
                input.WebStoreId = webStoreId;

            // The input is mapped into a view, and the service's task is returned directly without
            // awaiting it here.
            return salesOrderService.AddAsync(mapper.Map(input));
        }

        [Authorize(Policy = "Sales.SalesOrders.Update")]
        public async Task<SalesOrderView> SalesOrderUpdate(SalesOrderUpdateInput input,
                                [Service] SalesOrderService salesOrderService,
                                [Service] SalesOrderInputMapper mapper,
                                [Service] IHttpContextAccessor accessor)
        {
            // The stored view is the mapping target, so an update only changes what the mapper
            // writes onto an existing record.
            SalesOrderView record = await salesOrderService.FindByIdAsync(input.Id, true);

            if (record == null)
                throw new NotFoundException(nameof(SalesOrder), input.Id);

            Guid? webStoreId = WebStoreHelpers.GetWebStoreId(accessor);

            if (webStoreId != null)
            {
                // An order from another store raises the same NotFoundException as a missing
                // order. A store-bound caller therefore gets the same result for another store's
                // order as for one that does not exist.
                if (record.WebStoreId != webStoreId)
                    throw new NotFoundException(nameof(SalesOrder), input.Id);

                // This is set after the ownership check, so the mapping below keeps the order in
                // the caller's store.
                input.WebStoreId = webStoreId;
            }

            // The mapper writes into record in place, and that same object is then saved.
            mapper.Map(input, record);
            return await salesOrderService.UpdateAsync(record);
        }

        [Authorize(Policy = "Sales.SalesOrders.Delete")]
        public async Task<bool> SalesOrderDelete(Guid id, 
                                [Service] SalesOrderService salesOrderService,
                                [Service] IHttpContextAccessor accessor)
        {
            SalesOrderView record = await salesOrderService.FindByIdAsync(id, false);

            if (record == null)
                throw new NotFoundException("sales order", id);

            Guid? webStoreId = WebStoreHelpers.GetWebStoreId(accessor);

            // The ownership check runs before DeleteAsync, so a store-bound caller never deletes
            // another store's order.
            if (webStoreId != null && record.WebStoreId != webStoreId)
                throw new NotFoundException("sales order", id);

            return await salesOrderService.DeleteAsync(id);
        }
    }
}
