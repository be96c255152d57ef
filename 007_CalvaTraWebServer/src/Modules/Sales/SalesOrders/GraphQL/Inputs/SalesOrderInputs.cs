/*
 * Defines the GraphQL input shapes for creating and updating a sales order together with its
 * lines. The add and update inputs share every order field through the abstract base, and the
 * update adds only the order's Guid id. Almost every field is nullable so that a caller can leave
 * it out. IsDraft starts as true and LineItems as an empty list.
 */
using System;
using System.Collections.Generic;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Inputs
{
    /// <summary>
    /// The fields of a sales order a caller sends; the lines replace the order's lines.
    /// </summary>
    public abstract class SalesOrderInputBase
    {
        public DateTimeOffset? Date { get; set; }
        public Guid? WebStoreId { get; set; }
        public string? WebStoreOrderNumber { get; set; }
        public DateTimeOffset? DeliveryDate { get; set; }
        public string? BillToCustomerId { get; set; }
        public string? BillToFirstName { get; set; }
        public string? BillToLastName { get; set; }
        public string? BillToFullName { get; set; }
        public string? BillToCompany { get; set; }
        public string? BillToAddress1 { get; set; }
        public string? BillToAddress2 { get; set; }
        public string? BillToState { get; set; }
        public string? BillToCity { get; set; }
        public string? BillToCountry { get; set; }
        public string? BillToPostalCode { get; set; }
        /// <summary>
        /// This flag and ShipToSetAsDefault are nullable bools, so leaving one out is
        /// distinguishable from sending false.
        /// </summary>
        public bool? BillToSetAsDefault { get; set; }
        public string? ShipToNameId { get; set; }
        public string? ShipToFirstName { get; set; }
        public string? ShipToLastName { get; set; }
        public string? ShipToFullName { get; set; }
        public string? ShipToCompany { get; set; }
        public string? ShipToAddress1 { get; set; }
        public string? ShipToAddress2 { get; set; }
        public string? ShipToState { get; set; }
        public string? ShipToCity { get; set; }
        public string? ShipToCountry { get; set; }
        public string? ShipToPostalCode { get; set; }
        public bool? ShipToSetAsDefault { get; set; }
        public string? TaxStatus { get; set; }
        public string? ShipVia { get; set; }
        public string? CustomerPoNumber { get; set; }
        public string? Terms { get; set; }
        public string? Remark { get; set; }
        /// <summary>
        /// An input that doesn't set IsDraft keeps true, so an order is a draft unless the caller
        /// sends false.
        /// </summary>
        public bool IsDraft { get; set; } = true;
        /// <summary>
        /// Starting with an empty list lets code walk the lines without a null check when none are
        /// sent.
        /// </summary>
        public List<SalesOrderLineItemInput> LineItems { get; set; } = new List<SalesOrderLineItemInput>();
    }

    public class SalesOrderAddInput : SalesOrderInputBase
    {
    }

    public class SalesOrderUpdateInput : SalesOrderInputBase
    {
        /// <summary>
        /// The order is identified by a Guid, unlike the string ids of the customer and salesperson
        /// inputs.
        /// </summary>
        public Guid Id { get; set; }
    }

    /// <summary>
    /// A line of the order; a line without an id is a new line.
    /// </summary>
    public class SalesOrderLineItemInput
    {
        public Guid? Id { get; set; }
        public string? ItemId { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// Each quantity, price and amount may be omitted on its own; nothing in this input derives
        /// one from the others.
        /// </summary>
        public decimal? Ordered { get; set; }
        public decimal? Shipped { get; set; }
        public string? Unit { get; set; }
        public decimal? Price { get; set; }
        public decimal? Amount { get; set; }
    }
}
