/*
 * A purchase order header with its detail lines and a bare posted record, all keyed by long Id.
 * The vendor's name and address are stored as text on the order beside VendorId, and TotalAmount
 * is stored, not summed from the lines here.
 */
using System;
using System.Collections.Generic;

namespace CalvaTra.DataModels.PurchaseOrders
{
    public class PurchaseOrder
    {
        public long Id { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? OrderDate { get; set; }
        public string? VendorId { get; set; }
        public string? VendorName { get; set; }
        public string? VendorInvoiceNumber { get; set; }
        public string? VendorStreet { get; set; }
        public string? VendorCityStateZip { get; set; }
        public string? JobId { get; set; }
        /// <summary>
        /// ArInvoiceId is a non-nullable long and reads 0 when unset; JobId is a string, the same
        /// type as Job.Id.
        /// </summary>
        public long ArInvoiceId { get; set; }
        public string? Requestor { get; set; }
        public string? ShipVia { get; set; }
        public string? SpecialInstructions1 { get; set; }
        public string? SpecialInstructions2 { get; set; }
        public string? SpecialInstructions3 { get; set; }
        public decimal TotalAmount { get; set; }
        public int TimesBackordered { get; set; }
        public List<PurchaseOrderDetail> Details { get; set; }
    }

    public class PurchaseOrderDetail
    {
        public long Id { get; set; }
        public int LineNum { get; set; }
        public string? ItemId { get; set; }
        public string? VendorItemId { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// SerialNumbers is a single string per line, not a list.
        /// </summary>
        public string? SerialNumbers { get; set; }
        public decimal Amount { get; set; }
        public int QuantityOfLabels { get; set; }
    }

    public class PurchaseOrderPosted
    {
        public long Id { get; set; }
    }
}
