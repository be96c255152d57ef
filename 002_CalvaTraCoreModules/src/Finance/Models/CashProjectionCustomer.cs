using System.Collections.Generic;

namespace CalvaTra.Core.Modules.Finance.Models
{
    /// <summary>
    /// A customer of the cash projection: prepayments, the amount due after them and the open
    /// invoices per period.
    /// </summary>
    public class CashProjectionCustomer
    {
        public string CustomerId { get; set; }
        public string Name { get; set; }
        public decimal TotalPrepayAmount { get; set; }
        public decimal? TotalDue { get; set; }
        public IEnumerable<CashProjectionCustomerInvoicePeriod> Periods { get; set; }
    }
}
