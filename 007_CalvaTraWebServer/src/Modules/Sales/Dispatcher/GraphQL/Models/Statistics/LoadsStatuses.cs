namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models.Statistics
{
    /// <summary>
    /// How many orders of a period are loaded, have a truck, are delivered or are on no load.
    /// </summary>
    public class LoadsStatuses
    {
        public int Loaded { get; set; }
        public int TruckAssigned { get; set; }
        public int Delivered { get; set; }
        public int Unassigned { get; set; }
    }
}
