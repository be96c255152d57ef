/*
 * Builds an ItemValidate from an inventory Item by copying each Item property onto the property of
 * the same name on a new object. Only the Item-to-new-ItemValidate overload does any work. The
 * reverse direction and both in-place overloads throw NotSupportedException, so callers must call
 * Map(Item) and use the returned object. The class has no fields, so nothing carries over from one
 * call to the next.
 */
using System;
using CalvaTra.API.Validation.Models;
using CalvaTra.DataModels.Items;
using SolidMapper;

namespace CalvaTra.Core.Modules.Inventory.Items.Validation.Mappers
{
    /// <summary>
    /// Implements the SolidMapper IMapper contract for this pair of types, but only one of its four
    /// overloads can be used.
    /// </summary>
    public class ItemValidateMapper : IMapper<ItemValidate, Item>
    {
        /// <summary>
        /// Building an Item from an ItemValidate is not offered, and any call fails at once.
        /// </summary>
        public Item Map(ItemValidate source)
        {
            // The exception is thrown before source is read, so a null argument ends the same way.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a fresh ItemValidate whose properties hold the values read from the matching
        /// Item properties. Source is not checked for null before its members are read.
        /// </summary>
        public ItemValidate Map(Item source)
        {
            // Each assignment copies one property straight across, with no conversion, defaulting
            // or validation. A property added to both types stays unset on the result until a line
            // for it is added here. The result carries the id, pricing, vendor, descriptive,
            // custom and spare fields alike.
            return new ItemValidate
            {
                Id = source.Id,
                Description = source.Description,
                SaleGlAccountId = source.SaleGlAccountId,
                Taxable = source.Taxable,
                Unit = source.Unit,
                Multiplier = source.Multiplier,
                ListPrice = source.ListPrice,
                ListChanged = source.ListChanged,
                BookCost = source.BookCost,
                BookChanged = source.BookChanged,
                VendorId = source.VendorId,
                PrintCode = source.PrintCode,
                Maximum = source.Maximum,
                Minimum = source.Minimum,
                DiscountLevelA = source.DiscountLevelA,
                DiscountLevelB = source.DiscountLevelB,
                DiscountLevelC = source.DiscountLevelC,
                DiscountLevelD = source.DiscountLevelD,
                GroupId = source.GroupId,
                Location = source.Location,
                PriceUpdateId = source.PriceUpdateId,
                AdditionalDescription = source.AdditionalDescription,
                Remark = source.Remark,
                PoDescription = source.PoDescription,
                PayrollCategoryId = source.PayrollCategoryId,
                JobClassId = source.JobClassId,
                Msrp = source.Msrp,
                FreightAdjustment = source.FreightAdjustment,
                BuyCaseQuantity = source.BuyCaseQuantity,
                RestrictionId = source.RestrictionId,
                QuantityPerLabel = source.QuantityPerLabel,
                CoreChargeRevision = source.CoreChargeRevision,
                ActivityLocation = source.ActivityLocation,
                AutoOrderItemId = source.AutoOrderItemId,
                CommissionCode = source.CommissionCode,
                Comment = source.Comment,
                PriceChangeDate = source.PriceChangeDate,
                NewPrice = source.NewPrice,
                StockCode = source.StockCode,
                BuyDescription = source.BuyDescription,
                ManufacturerAndCode1 = source.ManufacturerAndCode1,
                ManufacturerAndCode2 = source.ManufacturerAndCode2,
                ManufacturerAndCode3 = source.ManufacturerAndCode3,
                UPC = source.UPC,
                NewItemId = source.NewItemId,
                Weight = source.Weight,
                TrackSerialNumber = source.TrackSerialNumber,
                PreAdjustmentQuantity = source.PreAdjustmentQuantity,
                SpecialDiscount = source.SpecialDiscount,
                LeadTime = source.LeadTime,
                AlternateUnit = source.AlternateUnit,
                AlternateList = source.AlternateList,
                Custom1 = source.Custom1,
                Custom2 = source.Custom2,
                Custom3 = source.Custom3,
                Custom4 = source.Custom4,
                Custom5 = source.Custom5,
                Custom6 = source.Custom6,
                Custom7 = source.Custom7,
                Custom8 = source.Custom8,
                InventoryAdjustItemId = source.InventoryAdjustItemId,
                InventoryAdjustRatio = source.InventoryAdjustRatio,
                Options = source.Options,
                WhereUsed = source.WhereUsed,
                PricingFormulas = source.PricingFormulas,
                OrderMultiple = source.OrderMultiple,
                CountQuantity = source.CountQuantity,
                Spare1 = source.Spare1,
                Spare2 = source.Spare2,
                Spare3 = source.Spare3,
                Spare4 = source.Spare4,
                Spare5 = source.Spare5,
                Spare6 = source.Spare6,
                Spare7 = source.Spare7,
                Spare8 = source.Spare8,
                Spare9 = source.Spare9,
                Spare10 = source.Spare10,
                Spare11 = source.Spare11,
                Spare12 = source.Spare12,
                Spare13 = source.Spare13,
                Spare14 = source.Spare14,
                Spare15 = source.Spare15,
                Spare16 = source.Spare16,
                Spare17 = source.Spare17,
                Spare18 = source.Spare18,
                Spare19 = source.Spare19,
                Spare20 = source.Spare20,
                Spare21 = source.Spare21,
                Spare22 = source.Spare22,
                Spare23 = source.Spare23,
                Spare24 = source.Spare24,
                Spare25 = source.Spare25,
                Spare26 = source.Spare26,
                Spare27 = source.Spare27,
                Spare28 = source.Spare28,
                Spare29 = source.Spare29,
                Spare30 = source.Spare30,
                Spare31 = source.Spare31,
                Spare32 = source.Spare32,
                Spare33 = source.Spare33
            };
        }

        /// <summary>
        /// Filling an existing ItemValidate in place is not supported; use Map(Item), which returns
        /// a new instance instead.
        /// </summary>
        public void Map(Item source, ItemValidate target)
        {
            // Thrown whatever the arguments are, so target is left untouched.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writing ItemValidate values back onto an existing Item is rejected, which keeps this
        /// mapper one-way.
        /// </summary>
        public void Map(ItemValidate source, Item target)
        {
            // As with the other rejected overloads, no property of target is changed before the
            // throw.
            throw new NotSupportedException();
        }

    }

}
