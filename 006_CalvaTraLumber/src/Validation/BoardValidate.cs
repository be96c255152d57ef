/*
 * Validation model for a board: the fields that validators and user-defined rules read, held as
 * nullable types so checks such as LoadNumberRequired can test HasValue. BoardValidateMapper
 * builds it from a Board.
 */
using CalvaTra.API.Validation;
using CalvaTra.DataModels.PurchaseOrders;

namespace CalvaTra.Lumber.Validation
{
    public class BoardValidate : IValidatableModel
    {
        public long? LoadNumber { get; set; }

        public long? BoardId { get; set; }

        public PurchaseOrder PurchaseOrder { get; set; } = null!;

        public long? PurchaseOrderId { get; set; }

        public string? VendorName { get; set; }

        public string? ProductionRunNumber { get; set; }

        public string? BundleNumber { get; set; }

        public string? KilnDried { get; set; }

        public string? Species { get; set; }

        public string? Grade { get; set; }

        public string? Length { get; set; }

        public string? Width { get; set; }

        public string? Thickness { get; set; } = null!;

        public decimal? Footage { get; set; }
    }
}
