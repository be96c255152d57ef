/*
 * Carries a rental's id, number and coordinates, with the coordinates held as strings.
 */
namespace CalvaTra.Core.Modules.Sales.Rentals.Entities
{
    public class RentalEntityDTO
    {
        public string Id { get; set; }
        public long Number { get; set; }
        public string Lattitude { get; set; }
        public string Longitude { get; set; }
    }
}
