/*
 * Carries the board fields a client supplies when adding boards; BoardInputMapper copies them onto
 * a new Board entity.
 */
using HotChocolate.Types;

namespace CalvaTra.Lumber.GraphQL.Input
{
    public class BoardInputBase
    {

        public long LoadNumber { get; set; }

        public long BoardId { get; set; }

        public long PurchaseOrderId { get; set; }

        public string VendorName { get; set; }

        /// <summary>
        /// DefaultValue makes the schema treat this field as optional with an empty default,
        /// matching the initializer used when the object is built in code.
        /// </summary>
        [DefaultValue("")]
        public string ProductionRunNumber { get; set; } = string.Empty;

        public string BundleNumber { get; set; }

        public string KilnDried { get; set; }

        public string Species { get; set; }

        public string Grade { get; set; }

        public string Length { get; set; }

        public string Width { get; set; }

        public string Thickness { get; set; }

        public decimal Footage { get; set; }

    }
}
