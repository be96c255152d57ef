/*
 * Plain data holder pairing one address, a string with a ZipCode, with the shipments and pin
 * details attached to it and a longitude/latitude pair.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using System.Collections.Generic;
using CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL
{
    public class AddressGrouping
    {
        public (string, ZipCode) Address { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, so callers can append right after
        /// construction; PinDetails below does the same.
        /// </summary>
        public List<ITransactionShipment> TransactionShipments { get; set; } = new List<ITransactionShipment>();
        public List<PinDetailsDTO> PinDetails { get; set; } = new List<PinDetailsDTO>();
        public double Longitude { get; set; }
        public double Latitude { get; set; }
    }

}
