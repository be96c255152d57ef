using System;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// A rental created on the scheduler: the item (or, without one, the group it was dropped on),
    /// its delivery and pickup dates and the customer.
    /// </summary>
    public class NewRental
    {
        public string? ItemId { get; set; }
        public string? ParentId { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public string? CustomerId { get; set; }
    }
}
