/*
 * Adds item and shipment fields to a sales transaction shipment, each resolved by id through a
 * shared data loader and null when that id is null.
 */
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Inventory;
using CalvaTra.DataModels.Items;
using CalvaTra.WebServer.Modules.Inventory.Items.Dataloaders;
using CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.DataLoaders;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Extensions
{
    [ExtendObjectType(typeof(SalesTransactionShipment))]
    public class SalesTransactionShipmentExtension
    {
        public async Task<Item> GetItem([Parent] SalesTransactionShipment salesTransaction,
            ItemByIdDataLoader loader)
        {
            if(salesTransaction.ItemId is null)
                return null;

            return await loader.LoadAsync(salesTransaction.ItemId);
        }
        
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<Shipment> GetShipment([Parent] SalesTransactionShipment salesTransaction, GetShipmentByIdDataLoader loader)
        {
            if(salesTransaction.ShipmentId is null)
                return null;

            // If the parent already carries its Shipment object, that object is returned and the
            // loader is never called. Only otherwise is the shipment fetched by ShipmentId.
            return salesTransaction.Shipment ?? await loader.LoadAsync(salesTransaction.ShipmentId);
        }
    }
}
