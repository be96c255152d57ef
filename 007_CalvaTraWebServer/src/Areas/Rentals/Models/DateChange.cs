using System;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// New dates of a rental; a date left out keeps the rental's own.
    /// </summary>
    public class DateChange
    {
        public DateTime Delivery { get; set; }
        public DateTime Pickup { get; set; }
        public DateTime DeliverBy { get; set; }
    }
}
