/*
 * Links an item to a web store; both navigation objects start as new empty instances, so neither
 * is null on a fresh object.
 */
using CalvaTra.DataModels.SalesOrders;

namespace CalvaTra.DataModels.Items
{
    public class WebStoreItem
    {
        public Guid WebStoreId { get; set; }
        public int? StoreItemId { get; set; }
        public string ItemId { get; set; } = string.Empty;
        public Item Item { get; set; } = new();
        public WebStore WebStore { get; set; } = new();
    }
}
