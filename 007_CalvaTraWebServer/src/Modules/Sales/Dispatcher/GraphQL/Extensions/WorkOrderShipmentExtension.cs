/*
 * Adds to a work order shipment a field that resolves its work order through the shared by-id data
 * loader.
 */
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.WebServer.Modules.Sales.WorkOrders.GraphQL.Dataloaders;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Extensions
{
    [ExtendObjectType(typeof(WorkOrderShipment))]
    public class WorkOrderShipmentExtension
    {
        [Authorize(Policy = "WorkOrdersRead")]
        public Task<WorkOrder> GetSalesTransaction([Parent] WorkOrderShipment workOrderShipment, WorkOrderByIdDataLoader loader)
        {
            // The loader task is returned unawaited. Calls made in one request are batched into
            // one lookup by WorkOrderId.
            return loader.LoadAsync(workOrderShipment.WorkOrderId);
        }
    }
}
