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
        public string? Id { get; set; }
    }

    public class LedgerATransactionDetail
    {
        public string? Id { get; set; }
    }

    public class LedgerATransactionPosted
    {
        public string? Id { get; set; }
    }

    public class LedgerBTransaction
    {
        public string? Id { get; set; }
    }

    public class LedgerBTransactionDetail
    {
        public string? Id { get; set; }
    }

    public class LedgerBTransactionPosted
    {
        public string? Id { get; set; }
    }

    public class LedgerCTransaction
    {
        public string? Id { get; set; }
    }

    public class LedgerCTransactionDetail
    {
        public string? Id { get; set; }
    }

    public class LedgerCTransactionPosted
    {
        public string? Id { get; set; }
    }

    public class LedgerDTransaction
    {
        public string? Id { get; set; }
    }

    public class LedgerDTransactionDetail
    {
        public string? Id { get; set; }
    }

    public class LedgerDTransactionPosted
    {
        public string? Id { get; set; }
    }

    public class LedgerETransaction
    {
        public string? Id { get; set; }
    }

    public class LedgerETransactionDetail
    {
        public string? Id { get; set; }
    }

    public class LedgerETransactionPosted
    {
        public string? Id { get; set; }
    }

    public class LedgerFTransaction
    {
        public string? Id { get; set; }
    }

    public class LedgerFTransactionDetail
    {
        public string? Id { get; set; }
    }

    public class LedgerFTransactionPosted
    {
        public string? Id { get; set; }
    }

    public class LedgerGTransaction
    {
        public string? Id { get; set; }
    }

    public class LedgerGTransactionDetail
    {
        public string? Id { get; set; }
    }

    public class LedgerGTransactionPosted
    {
        public string? Id { get; set; }
    }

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

    public class LedgerBankTransaction
    {
        public decimal Id { get; set; }
        public string? ReferenceNumber { get; set; }
    }
}
