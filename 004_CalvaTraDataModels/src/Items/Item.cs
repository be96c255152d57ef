/*
 * Models an inventory item under table code "I", with ItemDetail as its line type, whose field
 * positions start at 100 after Item's 0 to 99. Most properties are plain CramField values, and
 * most string ones default to "", so a new item holds no nulls there. Tax status and serial
 * tracking are kept as typed nullable properties marked NotMapped. Each is exposed to column
 * mapping through a string wrapper that converts in both directions. Several string fields point
 * back at Item itself, and two lists tie the item to work order and invoice lines.
 */
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.WorkOrders;
using JalvaZo.Attributes;
using HotChocolate.Data;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvaTra.DataModels.Items
{
    [CramTable("I", Detail = typeof(ItemDetail))]
    public class Item
    {
        [CramField(0)] public string Id { get; set; }
        [CramField(1)] public string Description { get; set; } = "";
        /// <summary>
        /// A new Item gets GL account 6810 unless one is set; the value is a long key into
        /// GlAccount, not a string like the other foreign keys here.
        /// </summary>
        [CramField(2, ForeignTable = typeof(GlAccount))] public long SaleGlAccountId { get; set; } = 6810;
        /// <summary>
        /// No CramField uses position 3; tax status is read and written through this Column-mapped
        /// text instead, which holds a letter from TaxableStringMap or "".
        /// </summary>
        [Column("taxable")]
        public string TaxableString
        {
            // A null status gives ""; otherwise the map supplies the letter, so
            // TaxableStatus.Exempt becomes "E". A status that is missing from the map would throw
            // KeyNotFoundException.
            get => Taxable.HasValue ? TaxableStringMap[Taxable.Value] : "";
            // Null, empty or whitespace text clears Taxable. Otherwise only the first character
            // counts, and its char code is cast straight to TaxableStatus without a lookup in
            // TaxableStringMap, so "Exempt" and "E" give the same result. The setter is private,
            // so outside code changes the status through Taxable.
            private set => Taxable = !string.IsNullOrWhiteSpace(value) ? (TaxableStatus?)value[0] : null;
        }
        /// <summary>
        /// NotMapped keeps the enum out of column mapping, so the letter form above is the only
        /// mapped copy; a new item starts as Taxable, which reads out as "T".
        /// </summary>
        [NotMapped]
        public TaxableStatus? Taxable { get; set; } = TaxableStatus.Taxable;
        /// <summary>
        /// Seven entries with one letter per status; the TaxableString getter reads its letters
        /// from here.
        /// </summary>
        public static readonly Dictionary<TaxableStatus, string> TaxableStringMap = new Dictionary<TaxableStatus, string>()
        {
            { TaxableStatus.Taxable, "T" },
            { TaxableStatus.Exempt, "E" },
            { TaxableStatus.Manual, "M" },
            { TaxableStatus.SalesTaxOnPurchases, "P" },
            { TaxableStatus.SometimesTaxable, "S" },
            { TaxableStatus.UseTaxItem, "U" },
            { TaxableStatus.SalesTaxItem, "X" },
        };
        [CramField(4)] public string Unit { get; set; } = "";
        [CramField(5)] public string Multiplier { get; set; } = "";
        [CramField(6)] public decimal ListPrice { get; set; }
        /// <summary>
        /// ListChanged, BookChanged and PriceChangeDate are nullable with no default, so they stay
        /// null until set, while the decimal prices and costs start at 0.
        /// </summary>
        [CramField(7)] public System.DateTime? ListChanged { get; set; }
        [CramField(8)] public decimal BookCost { get; set; }
        [CramField(9)] public System.DateTime? BookChanged { get; set; }
        /// <summary>
        /// VendorId defaults to "", so an item with no vendor carries an empty key rather than
        /// null.
        /// </summary>
        [CramField(10, ForeignTable = typeof(Vendor))] public string VendorId { get; set; } = "";
        [CramField(11)] public string PrintCode { get; set; } = "";
        [CramField(12)] public string Maximum { get; set; } = "";
        [CramField(13)] public string Minimum { get; set; } = "";
        [CramField(14)] public string DiscountLevelA { get; set; } = "";
        [CramField(15)] public string DiscountLevelB { get; set; } = "";
        [CramField(16)] public string DiscountLevelC { get; set; } = "";
        [CramField(17)] public string DiscountLevelD { get; set; } = "";
        [CramField(18)] public string GroupId { get; set; } = "";
        [CramField(19)] public string Location { get; set; } = "";
        [CramField(20)] public string PriceUpdateId { get; set; } = "";
        [CramField(21)] public string AdditionalDescription { get; set; } = "";
        [CramField(22)] public string Remark { get; set; } = "";
        [CramField(23)] public string PoDescription { get; set; } = "";
        /// <summary>
        /// PayrollCategoryId and JobClassId are string keys into types from the Ledgers and Jobs
        /// namespaces.
        /// </summary>
        [CramField(24, ForeignTable = typeof(Ledgers.PayrollCategory))] public string PayrollCategoryId { get; set; } = "";
        [CramField(25, ForeignTable = typeof(Jobs.JobClass))] public string JobClassId { get; set; } = "";
        [CramField(26)] public decimal Msrp { get; set; }
        [CramField(27)] public decimal FreightAdjustment { get; set; }
        [CramField(28)] public decimal BuyCaseQuantity { get; set; }
        [CramField(29)] public string RestrictionId { get; set; } = "";
        [CramField(30)] public decimal QuantityPerLabel { get; set; }
        [CramField(31)] public string CoreChargeRevision { get; set; } = "";
        [CramField(32)] public string ActivityLocation { get; set; } = "";
        /// <summary>
        /// AutoOrderItemId, NewItemId and InventoryAdjustItemId all refer back to Item, so one item
        /// can name another through a plain Id string.
        /// </summary>
        [CramField(33, ForeignTable = typeof(Item))] public string AutoOrderItemId { get; set; } = "";
        [CramField(34)] public string CommissionCode { get; set; } = "";
        [CramField(35)] public string Comment { get; set; } = "";
        [CramField(36)] public System.DateTime? PriceChangeDate { get; set; }
        [CramField(37)] public decimal NewPrice { get; set; }
        [CramField(38)] public string StockCode { get; set; } = "";
        [CramField(39)] public string BuyDescription { get; set; } = "";
        [CramField(40)] public string ManufacturerAndCode1 { get; set; } = "";
        [CramField(41)] public string ManufacturerAndCode2 { get; set; } = "";
        [CramField(42)] public string ManufacturerAndCode3 { get; set; } = "";
        /// <summary>
        /// UPC starts as the two-character text "[]" rather than "", unlike the other string
        /// fields.
        /// </summary>
        [CramField(43)] public string UPC { get; set; } = "[]";
        [CramField(44, ForeignTable = typeof(Item))] public string NewItemId { get; set; } = "";
        [CramField(45)] public string Weight { get; set; } = "";
        /// <summary>
        /// Position 46 likewise has no CramField; serial tracking is stored in this Column as "Y",
        /// "N" or "".
        /// </summary>
        [Column("track_serial_number")]
        public string TrackSerialNumberDb
        {
            // Null writes "", true writes "Y" and false writes "N".
            get => TrackSerialNumber.HasValue ? (TrackSerialNumber.Value ? "Y" : "N") : "";
            // Null reads as null, "Y" as true, and any other text, "N" and "" included, as false.
            // So a null written out as "" comes back as false.
            set => TrackSerialNumber = value != null ? value == "Y" : (bool?)null;
        }
        /// <summary>
        /// NotMapped leaves TrackSerialNumberDb as the only mapped form; unlike Taxable, this value
        /// has no default and starts null.
        /// </summary>
        [NotMapped]
        public bool? TrackSerialNumber { get; set; }
        [CramField(47)] public decimal PreAdjustmentQuantity { get; set; }
        [CramField(48)] public string SpecialDiscount { get; set; } = "";
        [CramField(49)] public long LeadTime { get; set; }
        [CramField(50)] public string AlternateUnit { get; set; } = "";
        [CramField(51)] public decimal AlternateList { get; set; }
        [CramField(52)] public string Custom1 { get; set; } = "";
        [CramField(53)] public string Custom2 { get; set; } = "";
        [CramField(54)] public string Custom3 { get; set; } = "";
        [CramField(55)] public string Custom4 { get; set; } = "";
        [CramField(56)] public string Custom5 { get; set; } = "";
        [CramField(57)] public string Custom6 { get; set; } = "";
        [CramField(58)] public string Custom7 { get; set; } = "";
        [CramField(59)] public string Custom8 { get; set; } = "";
        /// <summary>
        /// InventoryAdjustRatio is a decimal defaulting to 0 and is paired with this Item
        /// reference.
        /// </summary>
        [CramField(60, ForeignTable = typeof(Item))] public string InventoryAdjustItemId { get; set; } = "";
        [CramField(61)] public decimal InventoryAdjustRatio { get; set; }
        [CramField(62)] public string Options { get; set; } = "";
        [CramField(63)] public string WhereUsed { get; set; } = "";
        [CramField(64)] public string PricingFormulas { get; set; } = "";
        [CramField(65)] public string OrderMultiple { get; set; } = "";
        [CramField(66)] public string CountQuantity { get; set; } = "";
        /// <summary>
        /// Spare1 to Spare33 fill positions 67 to 99, each defaulting to "", which closes the
        /// header numbering so that ItemDetail can resume at 100.
        /// </summary>
        [CramField(67)] public string Spare1 { get; set; } = "";
        [CramField(68)] public string Spare2 { get; set; } = "";
        [CramField(69)] public string Spare3 { get; set; } = "";
        [CramField(70)] public string Spare4 { get; set; } = "";
        [CramField(71)] public string Spare5 { get; set; } = "";
        [CramField(72)] public string Spare6 { get; set; } = "";
        [CramField(73)] public string Spare7 { get; set; } = "";
        [CramField(74)] public string Spare8 { get; set; } = "";
        [CramField(75)] public string Spare9 { get; set; } = "";
        [CramField(76)] public string Spare10 { get; set; } = "";
        [CramField(77)] public string Spare11 { get; set; } = "";
        [CramField(78)] public string Spare12 { get; set; } = "";
        [CramField(79)] public string Spare13 { get; set; } = "";
        [CramField(80)] public string Spare14 { get; set; } = "";
        [CramField(81)] public string Spare15 { get; set; } = "";
        [CramField(82)] public string Spare16 { get; set; } = "";
        [CramField(83)] public string Spare17 { get; set; } = "";
        [CramField(84)] public string Spare18 { get; set; } = "";
        [CramField(85)] public string Spare19 { get; set; } = "";
        [CramField(86)] public string Spare20 { get; set; } = "";
        [CramField(87)] public string Spare21 { get; set; } = "";
        [CramField(88)] public string Spare22 { get; set; } = "";
        [CramField(89)] public string Spare23 { get; set; } = "";
        [CramField(90)] public string Spare24 { get; set; } = "";
        [CramField(91)] public string Spare25 { get; set; } = "";
        [CramField(92)] public string Spare26 { get; set; } = "";
        [CramField(93)] public string Spare27 { get; set; } = "";
        [CramField(94)] public string Spare28 { get; set; } = "";
        [CramField(95)] public string Spare29 { get; set; } = "";
        [CramField(96)] public string Spare30 { get; set; } = "";
        [CramField(97)] public string Spare31 { get; set; } = "";
        [CramField(98)] public string Spare32 { get; set; } = "";
        [CramField(99)] public string Spare33 { get; set; } = "";
        /// <summary>
        /// Neither list has a CramField or an initializer, so each is null until something assigns
        /// it.
        /// </summary>
        public List<WorkOrderDetail> WorkOrderDetails { get; set; }
        public List<InvoiceDetail> InvoiceDetails { get; set; }
    }
}
