#nullable enable
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using HotChocolate;


namespace CalvaTra.DataModels.Items

{
/// <summary>
/// Quote record for one item, mapped to the layout named "Q". Each CramField number is the field's
/// position in that record, so renumbering or reusing a number moves data into a different
/// property. The dates are nullable, so an open-ended quote can carry no start or end date.
/// </summary>
[CramTable("Q")]
public class QuotedPrice
{
    /// <summary>
    /// Item number
    /// </summary>
	[CramField(0)]
	public string? Id { get; set; }

    /// <summary>
    /// Start date of pricing code
    /// </summary>
	[CramField(1)]
	public DateTime? StartDate { get; set; }

    /// <summary>
    /// End date of pricing code
    /// </summary>
	[CramField(2)]
	public DateTime? EndDate { get; set; }

    /// <summary>
    /// Quantity quoted
    /// </summary>
	[CramField(3)]
	public decimal QuotedQuantity { get; set; }

    /// <summary>
    /// Price - cents per unit
    /// </summary>
	[CramField(4)]
	public decimal Custom1 { get; set; }

    /// <summary>
    /// Discount %
    /// </summary>
	[CramField(5)]
	public string? Discount { get; set; }

    /// <summary>
    /// Discount SPG
    /// </summary>
	[CramField(6)]
	public string? DiscountLevel { get; set; }

    /// <summary>
    /// Taxable Y/N
    /// </summary>
	[CramField(7)]
	public string? Taxable { get; set; }

    /// <summary>
    /// Discount drop at end date
    /// </summary>
	[CramField(8)]
	public string? DiscountOutsideDateRange { get; set; }

    /// <summary>
    /// Customer number
    /// </summary>
	[CramField(9)]
	public string? Custom2 { get; set; }

    /// <summary>
    /// Invoice number
    /// </summary>
	[CramField(10)]
	public string? Custom3 { get; set; }

    /// <summary>
    /// Last discount date
    /// </summary>
	[CramField(11)]
	public string? Custom4 { get; set; }

    /// <summary>
    /// Note
    /// </summary>
	[CramField(12)]
	public string? Note { get; set; }

    /// <summary>
    /// Customers preferred unit
    /// </summary>
	[CramField(13)]
	public string? CustomerPreferredUnit { get; set; }


}

/// <summary>
/// Posted totals that sit alongside a quote record, under the "!Q" layout. Id carries no CramField,
/// so it is not read from a numbered field position; it is the item number that ties these totals
/// to their quote.
/// </summary>
[CramTable("!Q")]
public class QuotedPricePosted
{
    /// <summary>
    /// Item number
    /// </summary>
	public string? Id { get; set; }

    /// <summary>
    /// Date is field 0 here, where the quote itself keeps its key at field 0. Keep this order if
    /// fields are added, since every later number follows from it.
    /// </summary>
    [CramField(0)]
    public DateTime? Date { get; set; }

    /// <summary>
    /// Unit to Sell this period
    /// </summary>
	[CramField(1)]
	public decimal MtdQuantitySold { get; set; }

    /// <summary>
    /// Unit to Sell Prior Year
    /// </summary>
	[CramField(2)]
	public decimal PriorQuantitySold { get; set; }

    /// <summary>
    /// Unit to Sell Prior YTD
    /// </summary>
	[CramField(3)]
	public decimal PriorYtdQuantitySold { get; set; }

    /// <summary>
    /// Unit to Order this Period
    /// </summary>
	[CramField(4)]
	public decimal MtdOrderQuantity { get; set; }

    /// <summary>
    /// Unit to Order Prior Year
    /// </summary>
	[CramField(5)]
	public decimal PriorRmOrderQuantity { get; set; }

    /// <summary>
    /// Unit to Order Prior YTD
    /// </summary>
	[CramField(6)]
	public decimal PriorYdOrderQuantity { get; set; }

    /// <summary>
    /// Sales this Period
    /// </summary>
	[CramField(7)]
	public decimal MtdSales { get; set; }

    /// <summary>
    /// Sales Prior Year
    /// </summary>
	[CramField(8)]
	public decimal PriorRmSales { get; set; }

    /// <summary>
    /// Sales Prior YTD
    /// </summary>
	[CramField(9)]
	public decimal PriorYdSales { get; set; }

    /// <summary>
    /// Cost this Period
    /// </summary>
	[CramField(10)]
	public decimal MtdCost { get; set; }

    /// <summary>
    /// Cost Prior Year
    /// </summary>
	[CramField(11)]
	public decimal PriorMCost { get; set; }

    /// <summary>
    /// Cost Prior YTD
    /// </summary>
	[CramField(12)]
	public decimal PriorYmCost { get; set; }

    /// <summary>
    /// Units Committed for Current Year
    /// </summary>
	[CramField(13)]
	public decimal Spare0 { get; set; }

    /// <summary>
    /// Units Committed for Next Year
    /// </summary>
	[CramField(14)]
	public decimal Spare1 { get; set; }

    /// <summary>
    /// EOQ - if LOT count = 0 else user defined a1
    /// </summary>
	[CramField(15)]
	public decimal Spare2 { get; set; }

    /// <summary>
    /// Recent Invoice #
    /// </summary>
	[CramField(16)]
	public string? InvoicePtr { get; set; }

    /// <summary>
    /// Recent Order #
    /// </summary>
	[CramField(17)]
	public string? OrderPtr { get; set; }

    /// <summary>
    /// Units sold Year & History
    /// </summary>
	[CramField(18)]
	public decimal TotalSold { get; set; }

}


}
