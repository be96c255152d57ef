/*
 * A flat transfer shape of a rental: its customer, shipping customer and contract ids, its
 * delivery, pickup and deliver-by dates, its three kinds of notes, tax code, days, allowed hours,
 * total, and add and update times. RentalDTOMapper copies each of these nineteen values both ways.
 */
using System;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// A rental's own values, without its lines, logs and customers.
    /// </summary>
    public class RentalDTO
    {
        public string? Id { get; set; }
        public long Number { get; set; }
        /// <summary>
        /// Holds the data model's RentalStatus enum itself, unlike TaskViewListItem, which holds
        /// the status as its number.
        /// </summary>
        public RentalStatus Status { get; set; }
        public string? CustomerId { get; set; }
        public string? ShippingCustomerId { get; set; }
        public string? ContractId { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public DateTime? PickupDate { get; set; }
        public DateTime? DeliverBy { get; set; }
        public string? DeliveryNotes { get; set; }
        public string? PickupNotes { get; set; }
        public string? Notes { get; set; }
        public string? TaxCode { get; set; }
        public bool IsCustomerPickup { get; set; }
        public int Days { get; set; }
        public int? HoursAllowed { get; set; }
        public decimal Total { get; set; }
        public DateTime Added { get; set; }
        public DateTime Updated { get; set; }
    }
}
