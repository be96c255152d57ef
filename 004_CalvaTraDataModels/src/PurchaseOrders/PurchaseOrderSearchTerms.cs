/*
 * Search criteria for purchase orders: BaseSearchModel with long as its type argument, adding
 * nothing.
 */
using CalvaTra.DataModels.BaseModels;

namespace CalvaTra.DataModels.PurchaseOrders
{
    public class PurchaseOrderSearchTerms : BaseSearchModel<long>
    {
    }
}
