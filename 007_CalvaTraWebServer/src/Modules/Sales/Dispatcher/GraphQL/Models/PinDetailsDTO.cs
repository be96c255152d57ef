using CalvaTra.DataModels.Dispatching;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models
{
    /// <summary>
    /// How one shipment of an order wants its map pin drawn: the pin configurations giving the
    /// colour and the icon, and an opacity, each with its priority (the lowest value wins).
    /// </summary>
    public class PinDetailsDTO
    {
        public DispatcherPinConfiguration? Color { get; set; }
        public int ColorPriority { get; set; }
        public DispatcherPinConfiguration? Icon { get; set; }
        public int IconPriority { get; set; }
        public double? Opacity { get; set; }
        public int OpacityPriority { get; set; }
    }
}
