/*
 * An invoice header with its detail lines, date ranges and shipment links, plus record types known
 * only by a long Id and a search-terms type. The date rows use InvoiceDate, declared among the
 * rental models, which points back through a long InvoiceId.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.BaseModels;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Sales;

namespace CalvaTra.DataModels.Invoices
{
    public class Invoice
    {
        public long Id { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string? CustomerId { get; set; }
        public Customer? Customer { get; set; }
        public string? ShipToNameId { get; set; }
        public Name? ShipToName { get; set; }
        public string? SalespersonId { get; set; }
        public string? BillCode { get; set; }
        public string? ShipVia { get; set; }
        public string? CustomerPoNumber { get; set; }
        public string? SlipNumber { get; set; }
        public string? Remark { get; set; }
        public string? Operator { get; set; }
        /// <summary>
        /// OrigOrderId is a non-nullable long, so an unset value reads 0, not null, unlike the
        /// nullable dates above.
        /// </summary>
        public long OrigOrderId { get; set; }
        public decimal TotalInvoice { get; set; }
        public List<InvoiceDetail> Details { get; set; }
        public List<InvoiceDate> Dates { get; set; }
        public List<InvoiceShipment> Shipments { get; set; }
    }

    public class InvoiceDetail
    {
        public long Id { get; set; }
        public int LineNum { get; set; }
        public string? ItemId { get; set; }
        public Item? Item { get; set; }
        /// <summary>
        /// GlAccountId, SellQuantity and Amount are nullable, so a line may carry none of them;
        /// treat null as absent rather than as 0.
        /// </summary>
        public long? GlAccountId { get; set; }
        public decimal? SellQuantity { get; set; }
        public decimal? Amount { get; set; }
        public JobClassIdAndSerialNumbers? JobClassIdAndSerialNumbers { get; set; }
    }

    public class InvoiceSerialNumbers
    {
        public long Id { get; set; }
    }

    public class InvoiceLoaded
    {
        public long Id { get; set; }
    }

    public class InvoicePosted
    {
        public long Id { get; set; }
    }

    /// <summary>
    /// Its type argument, long, is the same type as Invoice.Id.
    /// </summary>
    public class InvoiceSearchTerms : BaseSearchModel<long>
    {
    }
}
