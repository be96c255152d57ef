namespace CalvaTra.Core.Modules.Finance.Models
{
    /// <summary>
    /// One row of the cash projection query: an open invoice of a customer in its due period.
    /// </summary>
    public class CashProjectionCustomerInvoiceQueryRow
    {
        public string CustomerId { get; set; }
        public string Name { get; set; }
        public decimal? TotalInvoiceBalance { get; set; }
        public decimal TotalPrepayAmount { get; set; }
        public decimal? TotalDue { get; set; }
        public int Period { get; set; }
        public int MinDays { get; set; }
        public int MaxDays { get; set; }
        public long? InvoiceId { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public decimal? TotalInvoice { get; set; }
        public decimal? Paid { get; set; }
        public decimal? Balance { get; set; }
    }
}
