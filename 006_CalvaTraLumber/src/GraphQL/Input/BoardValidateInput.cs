/*
 * Describes a board with every field optional. Unlike the add input, it uses integer purchase
 * order id, length, width and footage, and a string Id.
 */
namespace CalvaTra.Lumber.GraphQL.Input
{
    public class BoardValidateInput
    {
        public string? Id { get; set; }

        public int? PurchaseOrderId { get; set; } = null;

        public string? ProductionRunNumber { get; set; }

        public string? BundleNumber { get; set; }

        public string? KilnDried { get; set; }

        public string? Species { get; set; }

        public string? Grade { get; set; }

        public int? Length { get; set; }

        public int? Width { get; set; }

        public string? Thickness { get; set; }

        public int? Footage { get; set; }
    }
}
