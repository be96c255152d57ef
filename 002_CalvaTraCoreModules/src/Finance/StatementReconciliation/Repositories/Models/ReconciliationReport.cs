namespace CalvaTra.Core.Modules.Finance.StatementReconciliation.Repositories.Models
{
    /// <summary>
    /// The reconciliation report of one bank statement; its transactions come from the database
    /// function bank_statement_outstanding_transactions.
    /// </summary>
    public class ReconciliationReport
    {
        public long StatementId { get; set; }
    }
}
