/*
 * Keeps a snapshot of a ledger entry header, holding ids only and a list of detail snapshots.
 */
using System.ComponentModel.DataAnnotations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.BaseModels;

namespace CalvaTra.DataModels.Ledgers
{
    public class LedgerEntryHistory : BaseHistoryModel
    {
        public long Id { get; set; }
        [Required]
        public DateOnly Date { get; set; }
        public DateOnly? PayPeriodEnd { get; set; }
        [Required]
        public string TransactionType { get; set; } = null!;
        public string? SequenceId { get; set; }
        public string? CheckNumber { get; set; }
        public string? ExternalId { get; set; }
        public string? Status { get; set; }
        public string? VendorId { get; set; }
        public string? CustomerId { get; set; }
        public string? EmployeeId { get; set; }
        public string? NameId { get; set; }
        public string? Memo { get; set; }
        /// <summary>
        /// The address fields are non-nullable and start as empty strings, whereas LedgerEntry
        /// holds them as nullable, so a null from an entry differs from this default.
        /// </summary>
        public string AddressName { get; set; } = "";
        public string Attention { get; set; } = "";
        public string StreetAddress { get; set; } = "";
        public string ZipCodeId { get; set; } = "";
        public string ZipExt { get; set; } = "";

        /// <summary>
        /// Details has no initializer and stays null until a list is assigned.
        /// </summary>
        public List<LedgerEntryDetailHistory> Details { get; set; }
    }
}
