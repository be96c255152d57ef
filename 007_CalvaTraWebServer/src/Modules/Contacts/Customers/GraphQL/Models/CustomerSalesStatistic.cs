namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Models
{
    /// <summary>
    /// One customer's sales in a period: the total, the number of documents and the coordinates
    /// of the customer's first location (0 when it has none).
    /// </summary>
    public class CustomerSalesStatistic
    {
        public int Total { get; set; }
        public string? CustomerName { get; set; }
        public int Invoices { get; set; }
        public double CoordinateX { get; set; }
        public double CoordinateY { get; set; }
    }
}
