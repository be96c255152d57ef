#nullable enable
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using HotChocolate;


namespace CalvaTra.DataModels.Items

{
/// <summary>
/// Stock count header under the "=" layout, with StockAdjustmentDetail as its line type. Header
/// fields take positions 0 to 4 and the detail fields continue from 5, so the two classes share one
/// numbering.
/// </summary>
[CramTable("=", Detail = typeof(StockAdjustmentDetail))]
public class StockAdjustment
{
    /// <summary>
    /// Header ID
    /// </summary>
	[CramField(0)]
	public long Id { get; set; }

    /// <summary>
    /// Adjustment date
    /// </summary>
	[CramField(1)]
	public DateTime? Date { get; set; }

    /// <summary>
    /// Item Load Option
    /// </summary>
	[CramField(2)]
	public string? ItemLoadOption { get; set; }

    /// <summary>
    /// Total    count
    /// </summary>
	[CramField(3)]
	public decimal TotalCount { get; set; }

    /// <summary>
    /// Remark
    /// </summary>
	[CramField(4)]
	public string? Remark { get; set; }


}

/// <summary>
/// One counted item line of a stock adjustment. Its field numbers carry on from the header's, so
/// adding a header field would collide with position 5.
/// </summary>
public class StockAdjustmentDetail
{
    /// <summary>
    /// No CramField: the header Id that links each line back to its StockAdjustment.
    /// </summary>
    public long Id { get; set; }
    /// <summary>
    /// Line number within the header; together with Id it tells lines of the same count apart.
    /// </summary>
    public long LineNum { get; set; }
    /// <summary>
    /// Item number at position 5, marked with Item as its foreign table so it must match an
    /// existing item's key.
    /// </summary>
    [CramField(5, ForeignTable = typeof(Item))]
    public string? ItemId { get; set; }

    /// <summary>
    /// Prior quantity
    /// </summary>
	[CramField(6)]
	public decimal PriorQuantity { get; set; }

    /// <summary>
    /// Counted Quantity
    /// </summary>
	[CramField(7)]
	public decimal CountedQuantity { get; set; }

    /// <summary>
    /// Variance
    /// </summary>
	[CramField(8)]
	public decimal Variance { get; set; }

    /// <summary>
    /// Note
    /// </summary>
	[CramField(9)]
	public string? Field9 { get; set; }

}


}
