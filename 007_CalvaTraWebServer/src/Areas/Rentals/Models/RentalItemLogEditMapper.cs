using System;
using CalvaTra.DataModels.Rentals;
using SolidMapper;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    public class RentalItemLogEditMapper : IMapper<RentalItemLog, RentalItemLogEdit>
    {
        public RentalItemLogEdit Map(RentalItemLog source)
        {
            return new RentalItemLogEdit
            {
                Id = source.Id,
                RentalId = source.RentalId,
                ItemId = source.ItemId,
                ItemDescription = source.Item?.Description,
                Hours = source.Hours,
                MaintenanceNotes = source.MaintenanceNotes,
                Status = (int)source.Status,
                Added = source.Added
            };
        }

        /// <summary>
        /// A log without an id is a new one: it gets its id and the time it is added.
        /// </summary>
        public RentalItemLog Map(RentalItemLogEdit source)
        {
            var target = new RentalItemLog { Id = source.Id ?? Guid.NewGuid().ToString(), Added = DateTime.Now };
            Map(source, target);
            return target;
        }

        /// <summary>
        /// The id and the time the log was added stay as they are.
        /// </summary>
        public void Map(RentalItemLogEdit source, RentalItemLog target)
        {
            target.RentalId = source.RentalId;
            target.ItemId = source.ItemId;
            target.Hours = source.Hours;
            target.MaintenanceNotes = source.MaintenanceNotes;
            target.Status = (RentalServiceStatus)source.Status;
        }
    }
}
