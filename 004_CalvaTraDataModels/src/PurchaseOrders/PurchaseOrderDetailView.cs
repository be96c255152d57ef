/*
 * Extends a purchase order line with a Fulfilled flag and a reference back to its order view.
 */
namespace CalvaTra.DataModels.PurchaseOrders
{
    public class PurchaseOrderDetailView : PurchaseOrderDetail
    {
        public PurchaseOrderView PurchaseOrder { get; set; }
        public bool Fulfilled { get; set; }
    }
}
