using System;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Inputs
{
    public class WebStoreAdd
    {
        public string? Name { get; set; }
        public string? Notes { get; set; }
    }

    public class WebStoreUpdate
    {
        /// <summary>
        /// Names the web store to change. WebStoreAdd carries no id.
        /// </summary>
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public string? Notes { get; set; }
    }
}
