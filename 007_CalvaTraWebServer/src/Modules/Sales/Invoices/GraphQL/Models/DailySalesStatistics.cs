namespace CalvaTra.WebServer.Modules.Sales.Invoices.GraphQL.Models
{
    /// <summary>
    /// The best selling item and general ledger account of a day, by quantity and by amount, with
    /// the day's invoice counts.
    /// </summary>
    public class DailySalesStatistics
    {
        public DailySalesStatistics(QuantityAndAmount itemByQuantity, QuantityAndAmount itemByAmount,
            QuantityAndAmount glAccountByQuantity, QuantityAndAmount glAccountByAmount)
        {
            ItemByQuantity = itemByQuantity;
            ItemByAmount = itemByAmount;
            GlAccountByQuantity = glAccountByQuantity;
            GlAccountByAmount = glAccountByAmount;
        }

        public QuantityAndAmount ItemByQuantity { get; }
        public QuantityAndAmount ItemByAmount { get; }
        public QuantityAndAmount GlAccountByQuantity { get; }
        public QuantityAndAmount GlAccountByAmount { get; }
        public int UniqueInvoiceCustomers { get; set; }
        public int Invoices { get; set; }
        public decimal InvoicesSum { get; set; }
    }
}
