using CalvaTra.DataModels.PurchaseOrders;
using GreenDonut;

namespace CalvaTra.API.GraphQL.DataLoaders
{
    /// <summary>
    /// Loads purchase orders by id, batching the lookups of one request.
    /// </summary>
    public interface IPurchaseOrderByIdDataLoader : IDataLoader<long, PurchaseOrderView>
    {
    }
}
