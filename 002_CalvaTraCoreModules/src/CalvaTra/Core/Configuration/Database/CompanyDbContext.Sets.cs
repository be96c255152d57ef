/*
 * Exposes a set of the entity and query-result types as typed DbSet properties on the EF Core
 * company context, so callers can write LINQ queries and stage changes through names like Rentals
 * or WorkOrder. Each property is a getter-only expression that calls Set<T>(), and EF Core caches
 * sets per context instance, so repeated reads on one context return the same set. EF Core also
 * scans a context's DbSet properties when it builds the model, so every type listed here is added
 * to the model by convention. By the same convention the property name becomes the default table
 * name unless the model configures another.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CalvaTra.Core.Modules.Finance.Models;
using CalvaTra.Core.Modules.Finance.StatementReconciliation.Repositories.Models;
using CalvaTra.Core.Modules.Sales.Invoices.Entities;
using CalvaTra.Core.Modules.Sales.Invoices.Repositories.Models;
using CalvaTra.Core.Modules.Sales.Rentals.Entities;
using CalvaTra.Core.Modules.Sales.WorkOrders.Entities;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Accounting;
using CalvaTra.DataModels.Agreements;
using CalvaTra.DataModels.Audits;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Contractors;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Documents;
using CalvaTra.DataModels.EDI;
using CalvaTra.DataModels.Inventory;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Ledgers;
using CalvaTra.DataModels.Manifest;
using CalvaTra.DataModels.PurchaseOrders;
using CalvaTra.DataModels.RepairOrders;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.SalesLeads;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.DataModels.Salespeople;
using CalvaTra.DataModels.ScaleTicket;
using CalvaTra.DataModels.Search;
using CalvaTra.DataModels.Shipping;
using CalvaTra.DataModels.Tools;
using CalvaTra.DataModels.TimeCards;
using CalvaTra.DataModels.Trucking;
using CalvaTra.DataModels.Users;
using CalvaTra.DataModels.Validation;
using CalvaTra.DataModels.WorkOrders;
using libc.eventbus;
using Microsoft.EntityFrameworkCore;
using NotificationQueue = CalvaTra.DataModels.Notifications.NotificationQueue;

namespace CalvaTra.Core.Configuration.Database
{
    public partial class CompanyDbContext : DbContext
    {
        /// <summary>
        /// Getter-only with no setter, so EF Core never assigns these at construction. Each read
        /// goes through Set&lt;T&gt;(), which only works if T is part of the model.
        /// </summary>
        public virtual DbSet<PaycheckDetail> PaycheckDetail => Set<PaycheckDetail>();
        public virtual DbSet<PaycheckPosted> PaycheckPosted => Set<PaycheckPosted>();
        public virtual DbSet<PayrollCategory> PayrollCategory => Set<PayrollCategory>();
        public virtual DbSet<PayrollCategoryDetail> PayrollCategoryDetail => Set<PayrollCategoryDetail>();
        public virtual DbSet<PayrollCategoryPosted> PayrollCategoryPosted => Set<PayrollCategoryPosted>();
        public virtual DbSet<PhoneLog> PhoneLog => Set<PhoneLog>();
        /// <summary>
        /// The property name, not the type name, drives the default table name. For example,
        /// PostalCodes over PostalCode maps to a table called PostalCodes unless configured
        /// otherwise, so renaming a property can change the mapped table.
        /// </summary>
        public virtual DbSet<PostalCode> PostalCodes => Set<PostalCode>();
        public virtual DbSet<PrintIndex> PrintIndex => Set<PrintIndex>();
        public virtual DbSet<PrintChannel> PrintChannels => Set<PrintChannel>();
        public virtual DbSet<PurchaseDiscount> PurchaseDiscount => Set<PurchaseDiscount>();
        public virtual DbSet<PurchaseDiscountDetail> PurchaseDiscountDetail => Set<PurchaseDiscountDetail>();
        public virtual DbSet<PurchaseOrder> PurchaseOrder => Set<PurchaseOrder>();
        public virtual DbSet<PurchaseOrderDetail> PurchaseOrderDetail => Set<PurchaseOrderDetail>();
        public virtual DbSet<PurchaseOrderPosted> PurchaseOrderPosted => Set<PurchaseOrderPosted>();
        public virtual DbSet<QuotedPrice> QuotedPrice => Set<QuotedPrice>();
        public virtual DbSet<QuotedPricePosted> QuotedPricePosted => Set<QuotedPricePosted>();


        /// <summary>
        /// The rental sets are plural while several neighbouring groups use the singular type name.
        /// Code and queries must use the exact property name shown, because no alias exists.
        /// </summary>
        public virtual DbSet<Rental> Rentals => Set<Rental>();
        public virtual DbSet<RentalContract> RentalContracts => Set<RentalContract>();
        public virtual DbSet<RentalContractSignature> RentalContractSignatures => Set<RentalContractSignature>();
        public virtual DbSet<RentalDate> RentalDates => Set<RentalDate>();
        public virtual DbSet<RentalDetail> RentalDetails => Set<RentalDetail>();
        public virtual DbSet<RentalGroup> RentalGroups => Set<RentalGroup>();
        public virtual DbSet<RentalItemLog> RentalItemLogs => Set<RentalItemLog>();
        public virtual DbSet<RentalShipment> RentalShipments => Set<RentalShipment>();
        public virtual DbSet<RentalSurcharge> RentalSurcharges => Set<RentalSurcharge>();
        public virtual DbSet<RentalTypeTemplate> RentalTypeTemplates => Set<RentalTypeTemplate>();


        /// <summary>
        /// Virtual, so a derived context or a mocking library can override a property to return a
        /// substitute set in tests.
        /// </summary>
        public virtual DbSet<RepairOrder> RepairOrders => Set<RepairOrder>();
        public virtual DbSet<RepairOrderDetail> RepairOrderDetails => Set<RepairOrderDetail>();
        public virtual DbSet<RepairOrderState> RepairOrderStates => Set<RepairOrderState>();
        public virtual DbSet<ReportAuthorizationRule> ReportAuthorizationRules => Set<ReportAuthorizationRule>();
        public virtual DbSet<Report> Reports => Set<Report>();
        /// <summary>
        /// Three report properties wrap types with generic names: ReportLogs wraps Log,
        /// ReportCategories wraps Category, and ReportCategoryLinks wraps ReportCategory. Note that
        /// ReportCategory is the link set, not the categories set.
        /// </summary>
        public virtual DbSet<Log> ReportLogs => Set<Log>();
        public virtual DbSet<Category> ReportCategories => Set<Category>();
        public virtual DbSet<ReportCategory> ReportCategoryLinks => Set<ReportCategory>();
        public virtual DbSet<ReportSnapshot> ReportSnapshots => Set<ReportSnapshot>();
        public virtual DbSet<Stylesheet> ReportStylesheets => Set<Stylesheet>();
       public virtual DbSet<RevisionCrossReference> RevisionCrossReference => Set<RevisionCrossReference>();

        public virtual DbSet<SalesLead> SalesLead => Set<SalesLead>();
        public virtual DbSet<SalesLeadSource> SalesLeadSource => Set<SalesLeadSource>();
        public virtual DbSet<SalesLeadStatusReason> SalesLeadStatusReason => Set<SalesLeadStatusReason>();

        /// <summary>
        /// Each order type sits beside a separate View type. They are distinct CLR types with their
        /// own sets, so an entity loaded through one is not tracked as the other.
        /// </summary>
        public virtual DbSet<SalesOrder> SalesOrders => Set<SalesOrder>();
        public virtual DbSet<SalesOrderView> SalesOrdersView => Set<SalesOrderView>();
        public virtual DbSet<SalesOrderLineItem> SalesOrderLineItems => Set<SalesOrderLineItem>();
        public virtual DbSet<SalesOrderLineItemView> SalesOrderLineItemsView => Set<SalesOrderLineItemView>();
        /// <summary>
        /// Salesperson and SalespersonPosted are separate sets of separate types. Writing to one
        /// does not change what the other returns.
        /// </summary>
        public virtual DbSet<Salesperson> Salesperson => Set<Salesperson>();
        public virtual DbSet<SalespersonPosted> SalespersonPosted => Set<SalespersonPosted>();
        public virtual DbSet<SalespersonSearchTerms> SalespersonSearchTerms => Set<SalespersonSearchTerms>();
        public virtual DbSet<SalespersonCommission> SalespersonCommission => Set<SalespersonCommission>();

        /// <summary>
        /// The scale ticket types each have their own set. Loading one does not load the others
        /// unless a query asks for them.
        /// </summary>
        public virtual DbSet<ScalePLCCommand> ScalePLCCommand => Set<ScalePLCCommand>();
        public virtual DbSet<ScaleTicket> ScaleTicket => Set<ScaleTicket>();
        public virtual DbSet<ScaleTicketInbound> ScaleTicketInbound => Set<ScaleTicketInbound>();
        public virtual DbSet<ScaleTicketOutbound> ScaleTicketOutbound => Set<ScaleTicketOutbound>();

        /// <summary>
        /// SearchQueue is read and written like any other set. Added rows reach the database only
        /// when SaveChanges runs on this same context instance.
        /// </summary>
        public virtual DbSet<SearchQueue> SearchQueue => Set<SearchQueue>();
        public virtual DbSet<SerialNumber> SerialNumber => Set<SerialNumber>();
        public virtual DbSet<SerialNumberPosted> SerialNumberPosted => Set<SerialNumberPosted>();

        /// <summary>
        /// Shipments and ShipmentLogs are separate sets, so removing a shipment through its set
        /// leaves log rows alone unless the model configures a cascade.
        /// </summary>
        public virtual DbSet<Shipment> Shipments => Set<Shipment>();
        public virtual DbSet<ShipmentLog> ShipmentLogs => Set<ShipmentLog>();


        public virtual DbSet<ShippingCharges> ShippingCharges => Set<ShippingCharges>();
        public virtual DbSet<ShippingChargesDetail> ShippingChargesDetail => Set<ShippingChargesDetail>();

        public virtual DbSet<ShippingZone> ShippingZone => Set<ShippingZone>();
        public virtual DbSet<SingleNameCode> SingleNameCode => Set<SingleNameCode>();
        public virtual DbSet<SingleNameCodePosted> SingleNameCodePosted => Set<SingleNameCodePosted>();

        /// <summary>
        /// The SMS types keep their all-capital prefix in both type and property names, and the
        /// default table names follow the property names SMSConfigs and SMSMessages.
        /// </summary>
        public virtual DbSet<SMSConfig> SMSConfigs => Set<SMSConfig>();
        public virtual DbSet<SMSMessage> SMSMessages => Set<SMSMessage>();

        public virtual DbSet<StockAdjustment> StockAdjustment => Set<StockAdjustment>();
        public virtual DbSet<StockAdjustmentDetail> StockAdjustmentDetail => Set<StockAdjustmentDetail>();

        /// <summary>
        /// SystemSetup and SystemSetupPosted are two sets of two types, read the same way as the
        /// other pairs in this class.
        /// </summary>
        public virtual DbSet<SystemSetup> SystemSetup => Set<SystemSetup>();
        public virtual DbSet<SystemSetupPosted> SystemSetupPosted => Set<SystemSetupPosted>();

        public virtual DbSet<TimeCard> TimeCard => Set<TimeCard>();

        /// <summary>
        /// OrderLoadMaps is listed among the trucking sets even though its name has no truck
        /// prefix. Moving it in this list changes nothing, because EF Core does not depend on the
        /// order of these properties.
        /// </summary>
        public virtual DbSet<TruckLoad> TruckLoads => Set<TruckLoad>();
        public virtual DbSet<OrderLoadMap> OrderLoadMaps => Set<OrderLoadMap>();
        public virtual DbSet<TimeCardDetail> TimeCardDetail => Set<TimeCardDetail>();
        public virtual DbSet<Tool> Tools => Set<Tool>();
        public virtual DbSet<TransactionNote> TransactionNotes => Set<TransactionNote>();

        /// <summary>
        /// The user sets mix plural names (UserAuthorizations, UserGroups) with a singular one
        /// (UserCredential), and that name is also the default table name.
        /// </summary>
        public virtual DbSet<UserAuthorization> UserAuthorizations => Set<UserAuthorization>();
        public virtual DbSet<UserGroup> UserGroups => Set<UserGroup>();
        public virtual DbSet<UserCredential> UserCredential => Set<UserCredential>();


        /// <summary>
        /// Validators wraps the Validator type, which comes into scope through the Validation
        /// namespace import.
        /// </summary>
        public virtual DbSet<Validator> Validators => Set<Validator>();
        public virtual DbSet<Vehicle> Vehicle => Set<Vehicle>();
        public virtual DbSet<Vendor> Vendor => Set<Vendor>();
        public virtual DbSet<VendorPosted> VendorPosted => Set<VendorPosted>();
        public virtual DbSet<VendorSearchTerms> VendorSearchTerms => Set<VendorSearchTerms>();

        public virtual DbSet<WebStore> WebStores => Set<WebStore>();

        /// <summary>
        /// WorkOrder and its related sets below share the work order prefix, but each is its own
        /// type with its own set.
        /// </summary>
        public virtual DbSet<WorkOrder> WorkOrder => Set<WorkOrder>();
        /// <summary>
        /// Unlike the other properties, this one is not virtual, so a derived context cannot
        /// override it to return a substitute set.
        /// </summary>
        public DbSet<WorkOrderSerialNumbers> WorkOrderSerialNumbers => Set<WorkOrderSerialNumbers>();
        public virtual DbSet<WorkOrderDate> WorkOrderDates => Set<WorkOrderDate>();
        public virtual DbSet<WorkOrderDetail> WorkOrderDetail => Set<WorkOrderDetail>();
        public virtual DbSet<WorkOrderShipment> WorkOrderShipments => Set<WorkOrderShipment>();
        public virtual DbSet<WorkOrderPosted> WorkOrderPosted => Set<WorkOrderPosted>();
        public virtual DbSet<WorkOrderSearchTerms> WorkOrderSearchTerms => Set<WorkOrderSearchTerms>();

        /// <summary>
        /// ZipCode and ZipCodeSearchTerms are distinct from the PostalCodes set above, and each
        /// maps to its own type.
        /// </summary>
        public virtual DbSet<ZipCode> ZipCode => Set<ZipCode>();
        public virtual DbSet<ZipCodeSearchTerms> ZipCodeSearchTerms => Set<ZipCodeSearchTerms>();


        /// <summary>
        /// These four types come from the finance and invoice modules rather than the shared
        /// DataModels namespaces. Their properties are read the same way as any other set.
        /// </summary>
        public virtual DbSet<BankStatementWithBalances> BankStatementWithBalances => Set<BankStatementWithBalances>();
        public virtual DbSet<CashProjectionCustomerInvoiceQueryRow> CashProjectionCustomerInvoices => Set<CashProjectionCustomerInvoiceQueryRow>();
        public virtual DbSet<InvoiceTotalsByPeriod> InvoiceTotalsByPeriod => Set<InvoiceTotalsByPeriod>();
        public virtual DbSet<OutstandingTransactionReportItem> OutstandingTransactionReportItems => Set<OutstandingTransactionReportItem>();

        /// <summary>
        /// The property names describe search results while the types are DTOs, so
        /// RentalSearchResults returns RentalEntityDTO rows. Code that queries them must use these
        /// property names, while any model configuration refers to the DTO types.
        /// </summary>
        public virtual DbSet<RentalEntityDTO> RentalSearchResults => Set<RentalEntityDTO>();
        public virtual DbSet<InvoiceEntityDTO> InvoiceSearchResults => Set<InvoiceEntityDTO>();
        public virtual DbSet<WorkOrderEntityDTO> WorkOrderSearchResults => Set<WorkOrderEntityDTO>();
    }
}
