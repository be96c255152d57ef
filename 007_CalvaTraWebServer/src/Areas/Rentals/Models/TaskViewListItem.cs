using System;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// A rental as a delivery or pickup task: where it goes, whom it is for and what it carries.
    /// Status is the number of the rental's RentalStatus.
    /// </summary>
    public class TaskViewListItem
    {
        public string? RentalId { get; set; }
        public long Number { get; set; }
        public int Status { get; set; }
        public string? CustomerName { get; set; }
        public string? Address { get; set; }
        public string? PostalCode { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? Phone1 { get; set; }
        public string? Phone2 { get; set; }
        public DateTime? Delivery { get; set; }
        public DateTime? Pickup { get; set; }
        public DateTime DeliverBy { get; set; }
        public string? ItemsSummary { get; set; }
        public string? DeliveryNotes { get; set; }
        public string? PickupNotes { get; set; }
        public string? Notes { get; set; }
    }
}
