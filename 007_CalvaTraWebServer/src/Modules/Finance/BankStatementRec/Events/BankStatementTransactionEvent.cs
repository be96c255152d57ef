/*
 * Payload describing an event on a bank statement transaction. Its string fields default to empty
 * rather than null.
 */
namespace CalvaTra.WebServer.Modules.Finance.BankStatementRec.Events
{
    public class BankStatementTransactionEvent
    {
        public string CompanyId { get; set; } = string.Empty;
        public decimal TransactionId { get; set; }
        public int Ledger { get; set; }
        public string LedgerType { get; set; } = string.Empty;
        public string Event { get; set; } = string.Empty;
    }
}
