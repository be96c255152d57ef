/*
 * Copies a rental contract's id, name, notes, HTML layout and bill code into a new DTO; only this
 * one direction is mapped.
 */
using CalvaTra.DataModels.Rentals;
using SolidMapper;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    public class RentalContractDtoMapper : IMapper<RentalContract, RentalContractDto>
    {
        /// <summary>
        /// No contract maps to null.
        /// </summary>
        public RentalContractDto Map(RentalContract source)
        {
            if (source == null)
            {
                return null;
            }

            // A fresh DTO is built on each call, so changing it never touches the contract it came
            // from.
            return new RentalContractDto
            {
                Id = source.Id,
                Name = source.Name,
                Notes = source.Notes,
                HtmlLayout = source.HtmlLayout,
                BillCode = source.BillCode
            };
        }
    }
}
