/*
 * Maps rental lines to RentalDetailDTO and back. Outgoing, the line's item description is
 * flattened in; incoming, either a new line is built or an existing one is overwritten, and both
 * incoming paths share the same copy of eight values.
 */
using System;
using CalvaTra.DataModels.Rentals;
using SolidMapper;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    public class RentalDetailDTOMapper : IMapper<RentalDetail, RentalDetailDTO>
    {
        public RentalDetailDTO Map(RentalDetail source)
        {
            // ItemDescription is null when the line's Item was not loaded; MaintenanceNotes and
            // Hours are not filled here and stay null.
            return new RentalDetailDTO
            {
                Id = source.Id,
                RentalId = source.RentalId,
                ItemId = source.ItemId,
                ItemDescription = source.Item?.Description,
                GroupId = source.GroupId,
                Quantity = source.Quantity,
                Price = source.Price,
                ExtendedPrice = source.ExtendedPrice,
                TaxMode = source.TaxMode,
                OverageCharge = source.OverageCharge
            };
        }

        /// <summary>
        /// A line without an id is a new one: it gets its id and the time it is added.
        /// </summary>
        public RentalDetail Map(RentalDetailDTO source)
        {
            // Added uses local time from DateTime.Now, and it is set only on this path, never by
            // the overwrite below.
            var target = new RentalDetail { Id = source.Id ?? Guid.NewGuid().ToString(), Added = DateTime.Now };
            Map(source, target);
            return target;
        }

        /// <summary>
        /// Overwrites the target's eight values but keeps its Id, Added and Item; the DTO's
        /// ItemDescription, MaintenanceNotes and Hours are ignored, so they cannot change a line.
        /// </summary>
        public void Map(RentalDetailDTO source, RentalDetail target)
        {
            target.RentalId = source.RentalId;
            target.ItemId = source.ItemId;
            target.GroupId = source.GroupId;
            target.Quantity = source.Quantity;
            target.Price = source.Price;
            target.ExtendedPrice = source.ExtendedPrice;
            target.TaxMode = source.TaxMode;
            target.OverageCharge = source.OverageCharge;
        }
    }
}
