/*
 * Two kinds: WorkOrder is 0 and so the default, PurchaseOrder is 1.
 */
namespace CalvaTra.DataModels.Items
{
    public enum TransactionTypes
    {
        WorkOrder,
        PurchaseOrder
    }
}
