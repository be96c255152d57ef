/*
 * Ledger records: seven parallel sets named A through G, each with a transaction, a detail and a
 * posted type keyed by long Id, then a string-keyed general set and a bank transaction type. Each
 * lettered detail type adds a long LineNum next to its Id. No type here holds a reference to
 * another.
 */
namespace CalvaTra.DataModels.Ledgers
{
    public class Ledger
    {
        public long Id { get; set; }
    }

    public class LedgerDetail
    {
        public long Id { get; set; }
    }

    public class LedgerATransaction
    {
        public long Id { get; set; }
    }

    public class LedgerATransactionDetail
    {
        public long Id { get; set; }
        /// <summary>
        /// LineNum here is long, while DepositDetail, InvoiceDetail and PaycheckDetail use int, so
        /// moving a value from here into one of those needs a cast from long to int.
        /// </summary>
        public long LineNum { get; set; }
    }

    public class LedgerATransactionPosted
    {
        public long Id { get; set; }
    }

    public class LedgerBTransaction
    {
        public long Id { get; set; }
    }

    public class LedgerBTransactionDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
    }

    public class LedgerBTransactionPosted
    {
        public long Id { get; set; }
    }

    public class LedgerCTransaction
    {
        public long Id { get; set; }
    }

    public class LedgerCTransactionDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
    }

    public class LedgerCTransactionPosted
    {
        public long Id { get; set; }
    }

    public class LedgerDTransaction
    {
        public long Id { get; set; }
    }

    public class LedgerDTransactionDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
    }

    public class LedgerDTransactionPosted
    {
        public long Id { get; set; }
    }

    public class LedgerETransaction
    {
        public long Id { get; set; }
    }

    public class LedgerETransactionDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
    }

    public class LedgerETransactionPosted
    {
        public long Id { get; set; }
    }

    public class LedgerFTransaction
    {
        public long Id { get; set; }
    }

    public class LedgerFTransactionDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
    }

    public class LedgerFTransactionPosted
    {
        public long Id { get; set; }
    }

    public class LedgerGTransaction
    {
        public long Id { get; set; }
    }

    public class LedgerGTransactionDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
    }

    public class LedgerGTransactionPosted
    {
        public long Id { get; set; }
    }

    /// <summary>
    /// From here the general set switches to string Ids, so its keys are not interchangeable with
    /// the long Ids of the lettered sets.
    /// </summary>
    public class LedgerTransaction
    {
        public string? Id { get; set; }
    }

    public class LedgerTransactionCloseoutIndex
    {
        public string? Id { get; set; }
    }

    public class LedgerTransactionDetail
    {
        public string? Id { get; set; }
    }

    public class LedgerTransactionPosted
    {
        public string? Id { get; set; }
    }

    /// <summary>
    /// Id is a decimal here and Ledger an int, unlike the long Ids above; LedgerType and
    /// ReferenceNumber are free text.
    /// </summary>
    public class LedgerBankTransaction
    {
        public int Ledger { get; set; }
        public decimal Id { get; set; }
        public string? LedgerType { get; set; }
        public string? ReferenceNumber { get; set; }
    }
}
