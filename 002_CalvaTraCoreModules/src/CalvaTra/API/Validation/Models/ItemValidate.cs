/*
 * Carries an inventory item to validation as flat nullable properties, with no logic of its own,
 * so every rule lives in the validators. Prices, costs and quantities are decimals. Bounds such as
 * Maximum, Minimum, Weight and the discount levels are strings, so any numeric rule on them has to
 * parse them first. Taxable is a nullable TaxableStatus, and TrackSerialNumber is a nullable bool.
 * Each of these has a third state, null, that a rule must handle apart from the enum's members or
 * from true and false.
 */
using CalvaTra.DataModels;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.WorkOrders;
using JalvaZo.Attributes;

namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// An inventory item as its validators see it. Every field is nullable, so a rule can test for
    /// absence. TaxableStatus is the item's own type, from the namespaces Item sees.
    /// </summary>
    public class ItemValidate : IValidatableModel
    {
        public string? Id { get; set; }
        public string? Description { get; set; }
        public long? SaleGlAccountId { get; set; }
        /// <summary>
        /// A null means no status was given, which differs from the enum's default member, so a
        /// rule should test HasValue before it compares.
        /// </summary>
        public TaxableStatus? Taxable { get; set; }
        public string? Unit { get; set; }
        public string? Multiplier { get; set; }
        /// <summary>
        /// Each amount has its own change date beside it, ListChanged for ListPrice and BookChanged
        /// for BookCost. This type does not set the date when the amount changes, so a rule that
        /// wants them consistent must compare the two.
        /// </summary>
        public decimal? ListPrice { get; set; }
        public DateTime? ListChanged { get; set; }
        public decimal? BookCost { get; set; }
        public DateTime? BookChanged { get; set; }
        public string? VendorId { get; set; }
        public string? PrintCode { get; set; }
        /// <summary>
        /// Maximum and Minimum are held as text. Comparing them as strings gives wrong orders:
        /// ordinally, "9" sorts after "10". A rule must parse both values before it checks that
        /// Minimum does not exceed Maximum.
        /// </summary>
        public string? Maximum { get; set; }
        public string? Minimum { get; set; }
        public string? DiscountLevelA { get; set; }
        public string? DiscountLevelB { get; set; }
        public string? DiscountLevelC { get; set; }
        public string? DiscountLevelD { get; set; }
        public string? GroupId { get; set; }
        public string? Location { get; set; }
        public string? PriceUpdateId { get; set; }
        public string? AdditionalDescription { get; set; }
        public string? Remark { get; set; }
        public string? PoDescription { get; set; }
        public string? PayrollCategoryId { get; set; }
        public string? JobClassId { get; set; }
        public decimal? Msrp { get; set; }
        public decimal? FreightAdjustment { get; set; }
        public decimal? BuyCaseQuantity { get; set; }
        public string? RestrictionId { get; set; }
        public decimal? QuantityPerLabel { get; set; }
        public string? CoreChargeRevision { get; set; }
        public string? ActivityLocation { get; set; }
        public string? AutoOrderItemId { get; set; }
        public string? CommissionCode { get; set; }
        public string? Comment { get; set; }
        /// <summary>
        /// NewPrice and PriceChangeDate are separate values. Either one can be set while the other
        /// is null, and nothing here requires both.
        /// </summary>
        public DateTime? PriceChangeDate { get; set; }
        public decimal? NewPrice { get; set; }
        public string? StockCode { get; set; }
        public string? BuyDescription { get; set; }
        public string? ManufacturerAndCode1 { get; set; }
        public string? ManufacturerAndCode2 { get; set; }
        public string? ManufacturerAndCode3 { get; set; }
        public string? UPC { get; set; }
        public string? NewItemId { get; set; }
        public string? Weight { get; set; }
        /// <summary>
        /// This bool? has three states. Null, meaning not given, is not the same as false.
        /// </summary>
        public bool? TrackSerialNumber { get; set; }
        public decimal? PreAdjustmentQuantity { get; set; }
        public string? SpecialDiscount { get; set; }
        public long? LeadTime { get; set; }
        public string? AlternateUnit { get; set; }
        public decimal? AlternateList { get; set; }
        public string? Custom1 { get; set; }
        public string? Custom2 { get; set; }
        public string? Custom3 { get; set; }
        public string? Custom4 { get; set; }
        public string? Custom5 { get; set; }
        public string? Custom6 { get; set; }
        public string? Custom7 { get; set; }
        public string? Custom8 { get; set; }
        /// <summary>
        /// The adjust item id and its ratio are independent. A ratio can be present with no item
        /// id, or the other way round.
        /// </summary>
        public string? InventoryAdjustItemId { get; set; }
        public decimal? InventoryAdjustRatio { get; set; }
        public string? Options { get; set; }
        public string? WhereUsed { get; set; }
        public string? PricingFormulas { get; set; }
        public string? OrderMultiple { get; set; }
        public string? CountQuantity { get; set; }
        /// <summary>
        /// Spare1 through Spare33 are untyped string slots. Any meaning or rule for them has to
        /// come from the validators.
        /// </summary>
        public string? Spare1 { get; set; }
        public string? Spare2 { get; set; }
        public string? Spare3 { get; set; }
        public string? Spare4 { get; set; }
        public string? Spare5 { get; set; }
        public string? Spare6 { get; set; }
        public string? Spare7 { get; set; }
        public string? Spare8 { get; set; }
        public string? Spare9 { get; set; }
        public string? Spare10 { get; set; }
        public string? Spare11 { get; set; }
        public string? Spare12 { get; set; }
        public string? Spare13 { get; set; }
        public string? Spare14 { get; set; }
        public string? Spare15 { get; set; }
        public string? Spare16 { get; set; }
        public string? Spare17 { get; set; }
        public string? Spare18 { get; set; }
        public string? Spare19 { get; set; }
        public string? Spare20 { get; set; }
        public string? Spare21 { get; set; }
        public string? Spare22 { get; set; }
        public string? Spare23 { get; set; }
        public string? Spare24 { get; set; }
        public string? Spare25 { get; set; }
        public string? Spare26 { get; set; }
        public string? Spare27 { get; set; }
        public string? Spare28 { get; set; }
        public string? Spare29 { get; set; }
        public string? Spare30 { get; set; }
        public string? Spare31 { get; set; }
        public string? Spare32 { get; set; }
        public string? Spare33 { get; set; }
    }
}
