using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models
{
    /// <summary>
    /// One order found by the dispatcher search: a rental, a work order or an invoice.
    /// </summary>
    public class SearchResult
    {
        public Rental? Rental { get; set; }
        public WorkOrder? WorkOrder { get; set; }
        public Invoice? Invoice { get; set; }
    }
}
