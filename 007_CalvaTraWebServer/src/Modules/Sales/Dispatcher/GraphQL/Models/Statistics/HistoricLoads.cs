namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models.Statistics
{
    /// <summary>
    /// The orders of one weekday in the week before, four weeks before and a year before.
    /// </summary>
    public class HistoricLoads
    {
        public string? Label { get; set; }
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }
}
