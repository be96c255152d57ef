/*
 * An item choice for the scheduler that copies the item's id, description and list price once, at
 * construction, so later changes to the item do not show here.
 */
using CalvaTra.DataModels.Items;

namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// An item to choose on the scheduler.
    /// </summary>
    public class RentalSelectItem
    {
        public RentalSelectItem(Item item)
        {
            Id = item.Id;
            Description = item.Description;
            ListPrice = item.ListPrice;
        }

        public string? Id { get; set; }
        public string? Description { get; set; }
        public decimal ListPrice { get; set; }
    }
}
