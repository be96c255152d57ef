using System;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// A rental as a task of the scheduler: its delivery (start) and pickup (end) dates.
    /// </summary>
    public class KendoTask
    {
        public string? RentalId { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public DateTime? DeliverBy { get; set; }
    }
}
