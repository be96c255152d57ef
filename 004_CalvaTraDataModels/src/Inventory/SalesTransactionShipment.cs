/*
 * Base of the invoice and work order shipment links, tying an ItemId to a Shipment through
 * ShipmentId.
 */
using CalvaTra.DataModels.Dispatching;

namespace CalvaTra.DataModels.Inventory
{
    public class SalesTransactionShipment : BaseModel
    {
        public string? Id { get; set; }
        public string? ItemId { get; set; }
        public string? ShipmentId { get; set; }
        public Shipment? Shipment { get; set; }
    }
}
