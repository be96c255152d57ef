/*
 * A truck load with add, update and delivery times, a deleted flag, an integer status and a
 * row-version byte array, plus a map pairing rental ids with truck load ids.
 */
using System;

namespace CalvaTra.DataModels.Trucking
{
    public class TruckLoad
    {
        public string? Id { get; set; }
        public DateTime DateAdded { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime DateUpdated { get; set; }
        public byte[]? RowVersion { get; set; }
        public int Status { get; set; }
        public DateTime DateDelivered { get; set; }
    }

    public class OrderLoadMap
    {
        public string? RentalId { get; set; }
        public string? TruckLoadId { get; set; }
    }
}
