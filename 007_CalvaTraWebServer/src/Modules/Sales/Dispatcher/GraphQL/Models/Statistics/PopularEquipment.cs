namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models.Statistics
{
    /// <summary>
    /// An item and the number of order lines that carry it.
    /// </summary>
    public class PopularEquipment
    {
        public string? Name { get; set; }
        public int Value { get; set; }
    }
}
