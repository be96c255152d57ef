/*
 * Flattens a rental and its loaded customers into one delivery or pickup task row.
 */
using System;
using CalvaTra.DataModels.Rentals;
using SolidMapper;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// The address and first phone are the shipping customer's when the rental has one, else the
    /// customer's.
    /// </summary>
    public class TaskViewListItemMapper : IMapper<Rental, TaskViewListItem>
    {
        public TaskViewListItem Map(Rental source)
        {
            // Any non-empty ShippingCustomerId counts as shipped even when ShippingCustomer was
            // not loaded; then address, postal code and first phone come out null instead of
            // falling back to the customer.
            var shipped = !string.IsNullOrEmpty(source.ShippingCustomerId);
            // City, State and ItemsSummary are not set and stay null; without a shipping customer
            // Phone1 is the customer's home phone, and Phone2 is always the customer's office
            // phone. A missing DeliverBy becomes new DateTime(), which equals DateTime.MinValue.
            return new TaskViewListItem
            {
                RentalId = source.Id,
                Number = source.Number,
                Status = (int)source.Status,
                CustomerName = source.Customer?.Name ?? "",
                Address = shipped ? source.ShippingCustomer?.StreetAddress : source.Customer?.StreetAddress,
                PostalCode = shipped ? source.ShippingCustomer?.ZipCodeId : source.Customer?.ZipCodeId,
                Phone1 = shipped ? source.ShippingCustomer?.Phone : source.Customer?.HomePhone,
                Phone2 = source.Customer?.OfficePhone,
                Delivery = source.DeliveryDate,
                Pickup = source.PickupDate,
                DeliverBy = source.DeliverBy ?? new DateTime(),
                DeliveryNotes = source.DeliveryNotes,
                PickupNotes = source.PickupNotes,
                Notes = source.Notes
            };
        }
    }
}
