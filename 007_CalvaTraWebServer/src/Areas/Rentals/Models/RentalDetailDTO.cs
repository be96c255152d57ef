namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// A line of a rental with its item's description; MaintenanceNotes and Hours carry the
    /// item's hour readings where a page shows them.
    /// </summary>
    public class RentalDetailDTO
    {
        public string? Id { get; set; }
        public string? RentalId { get; set; }
        public string? ItemId { get; set; }
        public string? ItemDescription { get; set; }
        public string? GroupId { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal ExtendedPrice { get; set; }
        public string? TaxMode { get; set; }
        public decimal OverageCharge { get; set; }
        public string? MaintenanceNotes { get; set; }
        public decimal? Hours { get; set; }
    }
}
