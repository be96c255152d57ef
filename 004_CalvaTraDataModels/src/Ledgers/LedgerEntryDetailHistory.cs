/*
 * Keeps a snapshot of a ledger detail line as plain key values, with no navigation objects and no
 * CramField indices.
 */
using System.ComponentModel.DataAnnotations;
using CalvaTra.DataModels.BaseModels;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Payments;

namespace CalvaTra.DataModels.Ledgers
{
    public class LedgerEntryDetailHistory : BaseHistoryModel
    {
        public long Id { get; set; }
        public long LedgerEntryId { get; set; }
        public int LineNum { get; set; }
        public long? GlAccountId { get; set; }
        /// <summary>
        /// DepartmentId is text here, while LedgerEntryDetail holds it as long?, so copying a line
        /// between the two needs a conversion.
        /// </summary>
        public string? DepartmentId { get; set; }
        public string? LocationId { get; set; }
        public string? JobId { get; set; }
        public string? SerialNumberId { get; set; }
        public string? PayrollCategoryId { get; set; }
        /// <summary>
        /// [Required] on the amounts and on IsInternal cannot reject value types, so zeros and
        /// false pass validation.
        /// </summary>
        [Required]
        public decimal DebitAmount { get; set; }
        [Required]
        public decimal CreditAmount { get; set; }
        public decimal Quantity { get; set; }
        public string? Unit { get; set; }
        public decimal Price { get; set; }
        public string? Comment { get; set; }
        public string? Tags { get; set; }
        public string? ACHInfo { get; set; }
        public long? BillId { get; set; }
        public long? BankStatementId { get; set; }
        [Required]
        public bool IsInternal { get; set; }
    }
}
