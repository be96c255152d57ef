/*
 * Reports a received item's picked and ordered quantities; Fulfilled is stored, not computed from
 * them.
 */
namespace CalvaTra.DataModels.PurchaseOrders
{
    public class PurchaseOrderReceiveItem
    {
        public long Id { get; set; }
        public string ItemId { get; set; }
        public decimal PickedQuantity { get; set; }
        public decimal OrderedQuantity { get; set; }
        public bool Fulfilled { get; set; }
    }
}
