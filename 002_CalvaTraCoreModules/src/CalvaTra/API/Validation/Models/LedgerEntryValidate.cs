namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A ledger entry as its validators see it, with its detail lines. Every field is nullable, so
    /// a rule can test for absence.
    /// </summary>
    public class LedgerEntryValidate : IValidatableModel
    {
        public long? Id { get; set; }
        public DateOnly? Date { get; set; }
        public DateOnly? PayPeriodEnd { get; set; }
        public string? TransactionType { get; set; }
        public string? SequenceId { get; set; }
        public string? CheckNum { get; set; }
        public string? ExternalId { get; set; }
        public string? Status { get; set; }
        public string? VendorId { get; set; }
        public string? CustomerId { get; set; }
        public string? EmployeeId { get; set; }
        public string? NameId { get; set; }
        public List<LedgerEntryDetailValidate>? Details { get; set; }
        public LedgerEntryDetailValidate? CreditDetail { get; set; }
        public LedgerEntryDetailValidate? DebitDetail { get; set; }
    }
}
