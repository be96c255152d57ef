/*
 * Records one scan of an item quantity, with optional serial and lot text, tied to a transaction
 * through TransactionType and TransactionId and to the scanning user through both id and name.
 */
using CalvaTra.DataModels.Jobs;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;
using System.Text.Json.Serialization;

namespace CalvaTra.DataModels.Items
{
    public class ItemScan
    {
        public long Id { get; set; }
        public DateTime Added { get; set; }
        public string? Serial { get; set; }
        public string? Lot { get; set; }
        public decimal Quantity { get; set; }
        public TransactionTypes TransactionType { get; set; }
        public long TransactionId { get; set; }
        public bool IsMerged { get; set; }
        public string UserId { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string ItemId { get; set; } = string.Empty;
        /// <summary>
        /// Item is declared non-null but starts as null! until it is set, so on a new scan only
        /// ItemId identifies the item.
        /// </summary>
        public Item Item { get; set; } = null!;
    }
}
