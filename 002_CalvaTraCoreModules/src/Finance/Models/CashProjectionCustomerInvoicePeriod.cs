using System.Collections.Generic;

namespace CalvaTra.Core.Modules.Finance.Models
{
    /// <summary>
    /// One period of the cash projection, from MinDays to MaxDays until due, with the open invoices
    /// due in it.
    /// </summary>
    public class CashProjectionCustomerInvoicePeriod
    {
        public int Period { get; set; }
        public int MinDays { get; set; }
        public int MaxDays { get; set; }
        public IEnumerable<CashProjectionCustomerInvoice> OpenInvoices { get; set; }
    }
}
