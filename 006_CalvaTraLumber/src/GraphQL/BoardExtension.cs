/*
 * Adds a purchase order field to the Board GraphQL type. The field is resolved by a data loader
 * that batches lookups by each board's PurchaseOrderId.
 */
using CalvaTra.API.GraphQL.DataLoaders;
using CalvaTra.DataModels.Lumber;
using CalvaTra.DataModels.PurchaseOrders;
using HotChocolate;
using HotChocolate.Types;

namespace CalvaTra.Lumber.GraphQL
{
    [ExtendObjectType(typeof(Board))]
    public class BoardExtension
    {
        public async Task<PurchaseOrderView?> PurchaseOrder([Parent]Board board, IPurchaseOrderByIdDataLoader loader)
        {
            return await loader.LoadAsync(board.PurchaseOrderId);
        }
    }
}
