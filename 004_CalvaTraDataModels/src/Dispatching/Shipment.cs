/*
 * Dispatch models: a Load groups Shipments under one DriverId and TruckId, each Shipment goes to a
 * delivery address, and link rows tie a shipment to invoices, work orders or rentals. Load and
 * Shipment each keep their own list of log rows, each with a Date and a text Status. The invoice
 * and work order links inherit Id, ItemId and the shipment reference from
 * SalesTransactionShipment, while the rental link declares its own; all three satisfy
 * ITransactionShipment.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Inventory;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.DataModels.Dispatching
{
    public class Load : BaseModel
    {
        public string? Id { get; set; }
        public long Number { get; set; }
        public string? DriverId { get; set; }
        public string? TruckId { get; set; }
        /// <summary>
        /// These lists have no initializer, so a new Load holds null in Shipments and Logs until a
        /// list is assigned.
        /// </summary>
        public List<Shipment> Shipments { get; set; }
        public List<LoadLog> Logs { get; set; }
    }

    public class LoadLog : BaseModel
    {
        public string? Id { get; set; }
        public string? LoadId { get; set; }
        public DateTime Date { get; set; }
        public string? Status { get; set; }
    }

    public class Shipment : BaseModel
    {
        public string? Id { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Duration { get; set; }
        public string? LoadId { get; set; }
        public Load? Load { get; set; }
        public string? DeliveryAddressId { get; set; }
        public Address? DeliveryAddress { get; set; }
        public List<ShipmentLog> Logs { get; set; }
        public List<InvoiceShipment> Invoices { get; set; }
        public List<WorkOrderShipment> WorkOrders { get; set; }
        public List<RentalShipment> Rentals { get; set; }
    }

    public class ShipmentLog : BaseModel
    {
        public string? Id { get; set; }
        public string? ShipmentId { get; set; }
        public DateTime Date { get; set; }
        public string? Status { get; set; }
    }

    public class InvoiceShipment : SalesTransactionShipment, ITransactionShipment
    {
        public long InvoiceId { get; set; }
        public Invoice? Invoice { get; set; }
    }

    public class WorkOrderShipment : SalesTransactionShipment, ITransactionShipment
    {
        public long WorkOrderId { get; set; }
        public WorkOrder? WorkOrder { get; set; }
    }

    /// <summary>
    /// Keyed by a string RentalId, unlike the long keys of the invoice and work order links, and it
    /// points at a rental detail line through RentalDetailId rather than at an item.
    /// </summary>
    public class RentalShipment : BaseModel, ITransactionShipment
    {
        public string? Id { get; set; }
        public string? RentalId { get; set; }
        public Rental? Rental { get; set; }
        public string? RentalDetailId { get; set; }
        public string? ShipmentId { get; set; }
        public Shipment? Shipment { get; set; }
    }
}
