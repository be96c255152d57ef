namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models.Statistics
{
    /// <summary>
    /// The invoices, rentals and work orders due on one weekday.
    /// </summary>
    public class DailyLoad
    {
        public string? Day { get; set; }
        public int Invoices { get; set; }
        public int Rentals { get; set; }
        public int WorkOrders { get; set; }
    }
}
