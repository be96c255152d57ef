#nullable enable
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using HotChocolate;


namespace CalvaTra.DataModels.Items

{
/// <summary>
/// Shipping fee table under the ":" layout, with ShippingChargesDetail holding the weight steps.
/// The header uses fields 0 to 4, and detail fields continue at 5.
/// </summary>
[CramTable(":", Detail = typeof(ShippingChargesDetail))]
public class ShippingCharges
{
    /// <summary>
    /// Shipping Fee ID code
    /// </summary>
	[CramField(0)]
	public string? Id { get; set; }

    /// <summary>
    /// Shipping fee description
    /// </summary>
	[CramField(1)]
	public string? Description { get; set; }

    /// <summary>
    /// Tracking info URL
    /// </summary>
	[CramField(2)]
	public string? TrackNumber { get; set; }

    /// <summary>
    /// UPS 2day
    /// </summary>
	[CramField(3)]
	public string? CalculationRoutine { get; set; }

    /// <summary>
    /// Letter rate
    /// </summary>
	[CramField(4)]
	public decimal LetterRate { get; set; }


}

/// <summary>
/// One weight step of a shipping fee table: up to Weight, the fee is Charge. The unit comment
/// allows pounds or ounces, so the unit is not fixed by this record alone.
/// </summary>
public class ShippingChargesDetail
{
    /// <summary>
    /// Key of the parent ShippingCharges table; not a field position.
    /// </summary>
    public string? Id { get; set; }
    /// <summary>
    /// Order of the step within its table; not mapped to a record field.
    /// </summary>
    public long LineNum { get; set; }

    /// <summary>
    /// Max Weight in Lbs/Oz
    /// </summary>
	[CramField(5)]
	public decimal Weight { get; set; }

    /// <summary>
    /// Charge Amount 
    /// </summary>
	[CramField(6)]
	public decimal Charge { get; set; }

    /// <summary>
    /// USPS route number
    /// </summary>
	[CramField(7)]
	public string? Field7 { get; set; }

}


}
