namespace CalvaTra.Core.Modules.Finance.Models
{
    /// <summary>
    /// An open invoice of the cash projection: its dates, total, what was paid and the balance.
    /// </summary>
    public class CashProjectionCustomerInvoice
    {
        public long? InvoiceId { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public decimal? TotalInvoice { get; set; }
        public decimal? Paid { get; set; }
        public decimal? Balance { get; set; }
    }
}
