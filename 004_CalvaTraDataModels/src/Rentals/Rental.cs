/*
 * Rental order models: a Rental heads lists of detail lines, surcharges, item logs, dates, signed
 * contracts and shipment links; most children point back by a string RentalId, and RentalDate by
 * RecordId. Dates for rentals, invoices and work orders share one shape and differ only in key
 * type: string for rentals, long for invoices and work orders. Prices, quantities and totals are
 * stored as given; no type here computes ExtendedPrice or Total.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.Rentals
{
    public class Rental : BaseModel
    {
        public string? Id { get; set; }
        /// <summary>
        /// Number is a long kept apart from the string Id; Status is non-nullable, so a new Rental
        /// starts as New, the enum's 0 member.
        /// </summary>
        public long Number { get; set; }
        public RentalStatus Status { get; set; }
        public string? CustomerId { get; set; }
        public Customer? Customer { get; set; }
        /// <summary>
        /// ShippingCustomer is a Name, not a Customer, so the ship-to party is held by a different
        /// record type than the one CustomerId refers to.
        /// </summary>
        public string? ShippingCustomerId { get; set; }
        public Name? ShippingCustomer { get; set; }
        public string? ContractId { get; set; }
        public RentalContract? Contract { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public DateTime? PickupDate { get; set; }
        public DateTime? DeliverBy { get; set; }
        public string? DeliveryNotes { get; set; }
        public string? PickupNotes { get; set; }
        public string? Notes { get; set; }
        public string? TaxCode { get; set; }
        public bool IsCustomerPickup { get; set; }
        /// <summary>
        /// Days is always set and reads 0 by default, while HoursAllowed is nullable, so null there
        /// means unset.
        /// </summary>
        public int Days { get; set; }
        public int? HoursAllowed { get; set; }
        public decimal Total { get; set; }
        public List<RentalDate> Dates { get; set; }
        public List<RentalDetail> Details { get; set; }
        public List<RentalSurcharge> Surcharges { get; set; }
        public List<RentalItemLog> Logs { get; set; }
        public List<RentalContractSignature> ContractSignatures { get; set; }
        public List<RentalShipment> Shipments { get; set; }
    }

    public class RentalDetail : BaseModel
    {
        public string? Id { get; set; }
        public string? RentalId { get; set; }
        public Rental? Rental { get; set; }
        public string? ItemId { get; set; }
        public Item? Item { get; set; }
        public string? ItemGroup { get; set; }
        public string? GroupId { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// ListPrice is the only nullable price; Quantity, Price, ExtendedPrice and OverageCharge
        /// read 0 when unset.
        /// </summary>
        public decimal? ListPrice { get; set; }
        public decimal Price { get; set; }
        public decimal ExtendedPrice { get; set; }
        public decimal OverageCharge { get; set; }
        public string? TaxMode { get; set; }
    }

    /// <summary>
    /// Carries RentalDetail's quantity and price fields but none of its group or overage fields.
    /// </summary>
    public class RentalSurcharge : BaseModel
    {
        public string? Id { get; set; }
        public string? RentalId { get; set; }
        public Rental? Rental { get; set; }
        public string? ItemId { get; set; }
        public Item? Item { get; set; }
        public decimal Quantity { get; set; }
        public decimal? ListPrice { get; set; }
        public decimal Price { get; set; }
        public decimal ExtendedPrice { get; set; }
        public string? TaxMode { get; set; }
    }

    public class RentalItemLog : BaseModel
    {
        public string? Id { get; set; }
        public string? RentalId { get; set; }
        public string? ItemId { get; set; }
        public Item? Item { get; set; }
        /// <summary>
        /// Status defaults to Pending, the 0 member of RentalServiceStatus; Hours is a decimal, so
        /// fractions of an hour fit.
        /// </summary>
        public RentalServiceStatus Status { get; set; }
        public decimal Hours { get; set; }
        public string? MaintenanceNotes { get; set; }
    }

    public class RentalDate : BaseModel
    {
        public string? Id { get; set; }
        /// <summary>
        /// RecordId is a string to match Rental.Id; the invoice and work order variants below use
        /// long keys in the same role.
        /// </summary>
        public string? RecordId { get; set; }
        public Rental? Record { get; set; }
        public string? Type { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class InvoiceDate : BaseModel
    {
        public string? Id { get; set; }
        public long InvoiceId { get; set; }
        public Invoices.Invoice? Record { get; set; }
        public string? Type { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class WorkOrderDate : BaseModel
    {
        public string? Id { get; set; }
        public long WorkOrderId { get; set; }
        public WorkOrders.WorkOrder? Record { get; set; }
        public string? Type { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class RentalContract : BaseNamedModel
    {
        public string? Id { get; set; }
        /// <summary>
        /// HtmlLayout is text, and RentalContractSignature keeps its own HtmlLayout string next to
        /// the Signature, so editing the contract's layout leaves a signed copy's layout as it was.
        /// </summary>
        public string? HtmlLayout { get; set; }
        public string? BillCode { get; set; }
    }

    public class RentalContractSignature : BaseModel
    {
        public string? Id { get; set; }
        public string? RentalId { get; set; }
        public string? HtmlLayout { get; set; }
        public string? Signature { get; set; }
    }

    public class RentalGroup : BaseNamedModel
    {
        public string? Id { get; set; }
    }

    public class RentalTypeTemplate : BaseModel
    {
        public string? Id { get; set; }
    }
}
