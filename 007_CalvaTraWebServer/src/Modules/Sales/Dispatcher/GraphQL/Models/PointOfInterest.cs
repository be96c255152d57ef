using System.Collections.Generic;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models
{
    /// <summary>
    /// A map pin: the addresses at one position and how the pin is drawn.
    /// </summary>
    public class PointOfInterest
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public List<PointOfInterestAddress> Addresses { get; set; } = new List<PointOfInterestAddress>();
        public DispatcherPinColor? PinColor { get; set; }
        public DispatcherPinIcon? PinIcon { get; set; }
        public double? PinOpacity { get; set; }
    }

    /// <summary>
    /// An address with the shipments of the orders delivered or picked up there.
    /// </summary>
    public class PointOfInterestAddress
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string? StreetAddress { get; set; }
        public ZipCode? ZipCode { get; set; }
        public List<ITransactionShipment> TransactionShipments { get; set; } = new List<ITransactionShipment>();
        public List<PinDetailsDTO> PinDetails { get; set; } = new List<PinDetailsDTO>();
    }
}
