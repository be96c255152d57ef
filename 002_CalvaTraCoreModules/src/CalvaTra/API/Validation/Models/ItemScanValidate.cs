using CalvaTra.DataModels;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// An item scan as its validators see it. Every field is nullable, so a rule can test for
    /// absence. TransactionTypes is the item scan's own type, from the namespaces ItemScan sees.
    /// </summary>
    public class ItemScanValidate : IValidatableModel
    {
        public long? Id { get; set; }
        public DateTime? Added { get; set; }
        public string? UserId { get; set; }
        public string? Username { get; set; }
        public string? ItemId { get; set; }
        public string? Serial { get; set; }
        public string? Lot { get; set; }
        public decimal? Quantity { get; set; }
        public TransactionTypes? TransactionType { get; set; }
        public long? TransactionId { get; set; }
        public bool? IsMerged { get; set; }
    }
}
