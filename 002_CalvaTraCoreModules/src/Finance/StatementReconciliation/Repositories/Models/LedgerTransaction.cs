namespace CalvaTra.Core.Modules.Finance.StatementReconciliation.Repositories.Models
{
    /// <summary>
    /// A ledger transaction of a bank account as the reconciliation lists it: the ledger row it
    /// comes from, its contact, its debit or credit, and whether it is internal, still outstanding
    /// or returned on a later statement.
    /// </summary>
    public class LedgerTransaction
    {
        public string LedgerType { get; set; }
        public int? Ledger { get; set; }
        public decimal? Id { get; set; }
        public string ReferenceNumber { get; set; }
        public DateOnly? Date { get; set; }
        public string ContactId { get; set; }
        public string ContactName { get; set; }
        public decimal? Debit { get; set; }
        public decimal? Credit { get; set; }
        public bool? IsInternal { get; set; }
        public bool? IsOutstanding { get; set; }
        public bool? IsReturnedFuture { get; set; }
    }
}
