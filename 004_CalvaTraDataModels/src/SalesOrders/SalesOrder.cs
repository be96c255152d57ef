/*
 * Models a sales order with flat bill-to and ship-to address fields, its line items, and GraphQL
 * view subclasses of both, plus the web store an order can come from. Each line item links back to
 * its order by SalesOrderId and a SalesOrder navigation, and both are excluded from the GraphQL
 * schema with GraphQLIgnore. The view types re-declare LineItems and SalesOrder with new, which
 * hides rather than overrides: a SalesOrderView holds two separate LineItems lists, and code
 * reading it through a SalesOrder-typed reference gets the base list, not the view list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.Extensions.DataModelExtensions;
using HotChocolate;
using HotChocolate.Types;
using HotChocolate.Types.Relay;
using System;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.DataModels.SalesOrders
{
    public class SalesOrder : BaseModel
    {
        #region Properties

        #region Non-nullable
        public Guid Id { get; set; }
        public long Num { get; set; }
        /// <summary>
        /// Required on a nullable type lets an unset date stay null so data-annotation validation
        /// reports it, instead of the value quietly becoming default(DateTimeOffset).
        /// </summary>
        [Required]
        public DateTimeOffset? Date { get; set; }
        #endregion
        #region Nullable
        /// <summary>
        /// Key and navigation object are separate properties, as with
        /// BillToCustomerId/BillToCustomer and ShipToNameId/ShipToName; setting one does not update
        /// the other.
        /// </summary>
        public Guid? WebStoreId { get; set; }
        public WebStore? WebStore { get; set; }
        public string? WebStoreOrderNumber { get; set; }
        public DateTimeOffset? DeliveryDate { get; set; }
        public string? BillToCustomerId { get; set; }
        public Customer? BillToCustomer { get; set; }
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
        public bool? BillToSetAsDefault { get; set; }
        public string? ShipToNameId { get; set; }
        public Name? ShipToName { get; set; }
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
        #endregion
        /// <summary>
        /// Defaults to true, so a newly constructed order counts as a draft until IsDraft is set to
        /// false.
        /// </summary>
        public bool IsDraft { get; set; } = true;
        /// <summary>
        /// Starts as an empty list so lines can be added without a null check.
        /// </summary>
        public List<SalesOrderLineItem> LineItems { get; set; } = new List<SalesOrderLineItem>();
        #endregion
    }
    public class SalesOrderLineItem : BaseModel
    {
        #region Properties

        #region Non-nullable
        public Guid Id { get; set; }
        public long LineNum { get; set; }
        [GraphQLIgnore]
        public Guid SalesOrderId { get; set; }
        [GraphQLIgnore]
        public SalesOrder? SalesOrder { get; set; }
        #endregion
        #region Nullable
        public string? ItemId { get; set; }
        public Item? Item { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// Quantities and money are nullable, so a missing value is null rather than zero, and
        /// arithmetic on them yields null if either operand is null.
        /// </summary>
        public decimal? Ordered { get; set; }
        public decimal? Shipped { get; set; }
        public string? Unit { get; set; }
        public decimal? Price { get; set; }
        public decimal? Amount { get; set; }
        #endregion
        #endregion
    }
    public class SalesOrderView : SalesOrder
    {
        /// <summary>
        /// The private setter means only code inside SalesOrderView can assign the total; until
        /// then it reads 0.
        /// </summary>
        public decimal OrderTotal { get; private set; }

        /// <summary>
        /// This shadows the base class property for output to GraphQL.
        /// </summary>
        public new List<SalesOrderLineItemView> LineItems { get; set; } = new List<SalesOrderLineItemView>();
    }

    public class SalesOrderLineItemView : SalesOrderLineItem
    {
        /// <summary>
        /// Hides the 'SalesOrder' property and allows the GraphQL schema to export
        /// without creating an infinite recursion issue.
        /// </summary>
        public new SalesOrderView? SalesOrder { get; set; }
    }

    #region WebStore
    /// <summary>
    /// Keyed by a Guid; its other members come from BaseNamedModel.
    /// </summary>
    public class WebStore : BaseNamedModel
    {
        public Guid Id { get; set; }
    }
    #endregion
}
