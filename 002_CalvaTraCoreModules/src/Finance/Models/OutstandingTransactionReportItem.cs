/*
 * Holds one flat row of a bank statement reconciliation: columns about the statement and its
 * balances, followed by columns for one ledger transaction.
 */
namespace CalvaTra.Core.Modules.Finance.Models
{
    /// <summary>
    /// One row of the database function bank_statement_outstanding_transactions.
    /// </summary>
    public class OutstandingTransactionReportItem
    {
        /// <summary>
        /// The statement and balance columns run from here to Difference; only the first three are
        /// non-nullable.
        /// </summary>
        public long StatementId { get; set; }
        public long BankGlAccountId { get; set; }
        public DateTime StatementDate { get; set; }
        public decimal? StartBalance { get; set; }
        public decimal? EndBalance { get; set; }
        public decimal? Debits { get; set; }
        public decimal? Credits { get; set; }
        public decimal? DebitsReturned { get; set; }
        public decimal? CreditsReturned { get; set; }
        public decimal? DebitsReturnedFuture { get; set; }
        public decimal? CreditsReturnedFuture { get; set; }
        public decimal? DebitsOutstanding { get; set; }
        public decimal? CreditsOutstanding { get; set; }
        public decimal? DebitsInternal { get; set; }
        public decimal? CreditsInternal { get; set; }
        public decimal? AdjustedBankBalance { get; set; }
        public decimal? ComputerBalance { get; set; }
        public decimal? Difference { get; set; }
        /// <summary>
        /// From here to the end, the columns match LedgerTransaction field for field, with the same
        /// names and types.
        /// </summary>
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
