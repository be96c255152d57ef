namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// One detail line of a ledger entry as its validators see it. Every field is nullable, so a
    /// rule can test for absence.
    /// </summary>
    public class LedgerEntryDetailValidate : IValidatableModel
    {
        public long? Id { get; set; }
        public long? LedgerEntryId { get; set; }
        public int? LineNum { get; set; }
        public long? GlAccountId { get; set; }
        public long? DepartmentId { get; set; }
        public string? LocationId { get; set; }
        public string? JobId { get; set; }
        public long? BillId { get; set; }
        public string? SerialNumberId { get; set; }
        public string? PayrollCategoryId { get; set; }
        public decimal? DebitAmount { get; set; }
        public decimal? CreditAmount { get; set; }
        public decimal? Quantity { get; set; }
        public string? Unit { get; set; }
        public decimal? Price { get; set; }
        public string? Comment { get; set; }
        public string? Tags { get; set; }
        public long? BankStatementId { get; set; }
        public bool? IsInternal { get; set; }
    }
}
