/*
 * Lets invoice, work order and rental shipment links be handled through one shape.
 */
namespace CalvaTra.DataModels.Dispatching
{
    public interface ITransactionShipment
    {
        string? Id { get; set; }
        string? ShipmentId { get; set; }
        Shipment? Shipment { get; set; }
    }
}
