using System;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// An hour reading or maintenance note of an item on a rental; Status is the number of the
    /// log's RentalServiceStatus.
    /// </summary>
    public class RentalItemLogEdit
    {
        public string? Id { get; set; }
        public string? RentalId { get; set; }
        public string? ItemId { get; set; }
        public string? ItemDescription { get; set; }
        public decimal Hours { get; set; }
        public string? MaintenanceNotes { get; set; }
        public int Status { get; set; }
        public DateTime Added { get; set; }
    }
}
