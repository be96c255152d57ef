/*
 * Extends a purchase order with a Fulfilled flag and a list of detail views that starts empty
 * rather than null.
 */
using CalvaTra.DataModels.Contacts;
using System.Collections.Generic;

namespace CalvaTra.DataModels.PurchaseOrders
{
    public class PurchaseOrderView : PurchaseOrder
    {
        public bool Fulfilled { get; set; }
        public List<PurchaseOrderDetailView> Details { get; set; } = new List<PurchaseOrderDetailView>();
    }
}
