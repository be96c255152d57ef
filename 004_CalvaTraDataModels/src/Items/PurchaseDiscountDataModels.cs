#nullable enable
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using HotChocolate;


namespace CalvaTra.DataModels.Items

{
/// <summary>
/// Purchase discount table header, with PurchaseDiscountDetail as its line type. All strings
/// default to empty, not null, so callers see "" for an absent value.
/// </summary>
[CramTable(null, Detail = typeof(PurchaseDiscountDetail))]
public class PurchaseDiscount
{
    /// <summary>
    /// Description number
    /// </summary>
	[CramField(0)]
	public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Description
    /// </summary>
	[CramField(1)]
	public string Description { get; set; } = string.Empty;

    /// <summary>
    /// BEAR
    /// </summary>
	[CramField(2)]
	public string Field2 { get; set; } = string.Empty;

    /// <summary>
    /// JR BOSS
    /// </summary>
	[CramField(3)]
	public string Field3 { get; set; } = string.Empty;

    /// <summary>
    /// SENIOR
    /// </summary>
	[CramField(4)]
	public string Field4 { get; set; } = string.Empty;

    /// <summary>
    /// LEG
    /// </summary>
	[CramField(5)]
	public string Field5 { get; set; } = string.Empty;

    /// <summary>
    /// JR LEG
    /// </summary>
	[CramField(6)]
	public string Field6 { get; set; } = string.Empty;

    /// <summary>
    /// JZX
    /// </summary>
	[CramField(7)]
	public string Field7 { get; set; } = string.Empty;

    /// <summary>
    /// Unit
    /// </summary>
	[CramField(8)]
	public string ThresholdUnit { get; set; } = string.Empty;

    /// <summary>
    /// Unit
    /// </summary>
	[CramField(9)]
	public string DiscountUnit { get; set; } = string.Empty;


}

/// <summary>
/// One threshold row of a purchase discount table. Its fields continue at 10 after the header's 0
/// to 9. Threshold is kept as text, so ordering rows by it is textual unless it is parsed first.
/// </summary>
public class PurchaseDiscountDetail
{
    /// <summary>
    /// Row order within one discount table; not mapped to a record field.
    /// </summary>
    public long LineNum { get; set; }
    /// <summary>
    /// Key of the header table this row belongs to; not read from a field position.
    /// </summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Threshold
    /// </summary>
	[CramField(10)]
	public string Threshold { get; set; } = string.Empty;

    /// <summary>
    /// %thru&lt;
    /// </summary>
	[CramField(11)]
	public decimal Discount { get; set; }

    /// <summary>
    /// Comment
    /// </summary>
	[CramField(12)]
	public string Comment { get; set; } = string.Empty;

    /// <summary>
    /// Z axis
    /// </summary>
	[CramField(13)]
	public string Field13 { get; set; } = string.Empty;

    /// <summary>
    /// Multiplyergt;
    /// </summary>
	[CramField(14)]
	public string Field14 { get; set; } = string.Empty;

}


}
