/*
 * Holds one fixed asset under table code "9": purchase and sale dates, cost, a depreciation code,
 * three reduction amounts, and depreciation split into prior years, prior year to date and
 * current. It names no detail type, so all of its values sit in CramField positions 0 to 13.
 */
using JalvaZo.Attributes;
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("9")]
    public class FixedAsset
    {
        [CramField(0)] public string Id { get; set; }
        [CramField(1)] public string Description { get; set; }
        [CramField(2)] public DateTime? BuyDate { get; set; }
        [CramField(3)] public decimal Cost { get; set; }
        [CramField(4)] public string DepreciationCode { get; set; }
        [CramField(5)] public string NewOrUsed { get; set; }
        [CramField(6)] public decimal Reduction1 { get; set; }
        [CramField(7)] public decimal Reduction2 { get; set; }
        [CramField(8)] public decimal Reduction3 { get; set; }
        [CramField(9)] public DateTime? SellDate { get; set; }
        [CramField(10)] public decimal Amount { get; set; }
        [CramField(11)] public decimal PriorYearsDepreciation { get; set; }
        [CramField(12)] public decimal PriorYtdDepreciation { get; set; }
        [CramField(13)] public decimal CurrentDepreciation { get; set; }
    }
}
