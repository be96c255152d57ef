/*
 * Describes one board on a lumber load, linked to its purchase order by PurchaseOrderId, with the
 * order object itself optional.
 */
using CalvaTra.DataModels.PurchaseOrders;
namespace CalvaTra.DataModels.Lumber
{
    public class Board
    {
        public long LoadNumber { get; set; }
        public long BoardId { get; set; }
        public PurchaseOrder? PurchaseOrder { get; set; }
        public long PurchaseOrderId { get; set; }
        public string VendorName { get; set; } = string.Empty;
        public string ProductionRunNumber { get; set; } = string.Empty;
        public string BundleNumber { get; set; } = string.Empty;
        public string KilnDried { get; set; } = string.Empty;
        public string Species { get; set; } = string.Empty;
        public string Grade { get; set; } = string.Empty;
        /// <summary>
        /// Length, Width and Thickness are text while Footage is decimal, so only Footage can be
        /// summed without parsing.
        /// </summary>
        public string Length { get; set; } = string.Empty;
        public string Width { get; set; } = string.Empty;
        public string Thickness { get; set; } = string.Empty;
        public decimal Footage { get; set; }
    }
}
