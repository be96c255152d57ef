/*
 * Three item records keyed by string Id; PriorBoughtQuantity is text, so parse it before
 * arithmetic.
 */
namespace CalvaTra.DataModels.Items
{
    public class ItemPosted
    {
        public string? Id { get; set; }
        public string? PriorBoughtQuantity { get; set; }
    }

    public class ItemPriorQuantitySold
    {
        public string? Id { get; set; }
    }

    public class ItemLogImage
    {
        public string? Id { get; set; }
    }
}
