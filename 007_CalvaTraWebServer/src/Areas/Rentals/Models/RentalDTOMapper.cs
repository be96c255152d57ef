/*
 * Converts between the Rental data model and RentalDTO by copying the same nineteen values field
 * for field in each direction. Neither direction loads, checks, converts or defaults anything, so
 * a value travels unchanged, including nulls in the nullable dates, ids and notes. Callers choose
 * whether to attach, save or merge the result.
 */
using CalvaTra.DataModels.Rentals;
using SolidMapper;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// Maps every value of a rental both ways, so a rental written back from its DTO keeps them.
    /// No rental maps to null.
    /// </summary>
    public class RentalDTOMapper : IMapper<Rental, RentalDTO>
    {
        /// <summary>
        /// Only the rental's own scalar values are read, so its customers, lines and logs need not
        /// be loaded before this direction is called.
        /// </summary>
        public RentalDTO Map(Rental source)
        {
            if (source == null)
            {
                return null;
            }

            return new RentalDTO
            {
                Id = source.Id,
                Number = source.Number,
                Status = source.Status,
                CustomerId = source.CustomerId,
                ShippingCustomerId = source.ShippingCustomerId,
                ContractId = source.ContractId,
                DeliveryDate = source.DeliveryDate,
                PickupDate = source.PickupDate,
                DeliverBy = source.DeliverBy,
                DeliveryNotes = source.DeliveryNotes,
                PickupNotes = source.PickupNotes,
                Notes = source.Notes,
                TaxCode = source.TaxCode,
                IsCustomerPickup = source.IsCustomerPickup,
                Days = source.Days,
                HoursAllowed = source.HoursAllowed,
                Total = source.Total,
                Added = source.Added,
                Updated = source.Updated
            };
        }

        /// <summary>
        /// Builds a new Rental rather than updating an existing one; every Rental member outside
        /// the nineteen copied keeps whatever value a new Rental starts with, so no lines, logs or
        /// customers come back from a DTO.
        /// </summary>
        public Rental Map(RentalDTO source)
        {
            if (source == null)
            {
                return null;
            }

            // Added and Updated are taken from the DTO as they are, so the caller decides whether
            // to keep or refresh these times before saving.
            return new Rental
            {
                Id = source.Id,
                Number = source.Number,
                Status = source.Status,
                CustomerId = source.CustomerId,
                ShippingCustomerId = source.ShippingCustomerId,
                ContractId = source.ContractId,
                DeliveryDate = source.DeliveryDate,
                PickupDate = source.PickupDate,
                DeliverBy = source.DeliverBy,
                DeliveryNotes = source.DeliveryNotes,
                PickupNotes = source.PickupNotes,
                Notes = source.Notes,
                TaxCode = source.TaxCode,
                IsCustomerPickup = source.IsCustomerPickup,
                Days = source.Days,
                HoursAllowed = source.HoursAllowed,
                Total = source.Total,
                Added = source.Added,
                Updated = source.Updated
            };
        }
    }
}
