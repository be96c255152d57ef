#nullable enable
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using HotChocolate;


namespace CalvaTra.DataModels.Items

{
/// <summary>
/// One serial-numbered unit of stock under the "&lt;" layout, holding account codes, buy and sell
/// amounts, and a long run of test-data text fields. All test values are kept as strings, so any
/// numeric use must parse them and cope with blank or non-numeric text.
/// </summary>
[CramTable("<")]
public class SerialNumber
{
    /// <summary>
    /// Serial number
    /// </summary>
	[CramField(0)]
	public string? Id { get; set; }

    /// <summary>
    /// Item number
    /// </summary>
	public string? ItemId { get; set; }

    /// <summary>
    /// Serial number
    /// </summary>
	public string? SerialNum { get; set; }

    /// <summary>
    /// Location
    /// </summary>
	[CramField(1)]
	public string? Location { get; set; }

    /// <summary>
    /// Card title
    /// </summary>
	[CramField(2)]
	public string? Field2 { get; set; }

    /// <summary>
    /// Cost account
    /// </summary>
	[CramField(3)]
	public string? Field3 { get; set; }

    /// <summary>
    /// Sales account
    /// </summary>
	[CramField(4)]
	public string? Field4 { get; set; }

    /// <summary>
    /// Buy Amount
    /// </summary>
	[CramField(5)]
	public decimal CostAmount { get; set; }

    /// <summary>
    /// Sell Amount
    /// </summary>
	[CramField(6)]
	public decimal SellPrice { get; set; }

    /// <summary>
    /// Make field
    /// </summary>
	[CramField(7)]
	public string? Field7 { get; set; }

    /// <summary>
    /// Model field
    /// </summary>
	[CramField(8)]
	public string? Field8 { get; set; }

    /// <summary>
    /// Production grade
    /// </summary>
	[CramField(9)]
	public string? Field9 { get; set; }

    /// <summary>
    /// Date to Charge
    /// </summary>
	[CramField(10)]
	public string? Field10 { get; set; }

    /// <summary>
    /// Invoice Number
    /// </summary>
	[CramField(11)]
	public string? Field11 { get; set; }

    /// <summary>
    /// Sales Date
    /// </summary>
	[CramField(12)]
	public string? Field12 { get; set; }

    /// <summary>
    /// Basis
    /// </summary>
	[CramField(13)]
	public string? Field13 { get; set; }

    /// <summary>
    /// Buy Date
    /// </summary>
	[CramField(14)]
	public string? Field14 { get; set; }

    /// <summary>
    /// Warranty Period
    /// </summary>
	[CramField(15)]
	public string? Field15 { get; set; }

    /// <summary>
    /// Customers number
    /// </summary>
	[CramField(16)]
	public string? Field16 { get; set; }

    /// <summary>
    /// Sales Rep.
    /// </summary>
	[CramField(17)]
	public string? Field17 { get; set; }

    /// <summary>
    /// Vendors number
    /// </summary>
	[CramField(18)]
	public string? Field18 { get; set; }

    /// <summary>
    /// Mfgr Part number
    /// </summary>
	[CramField(19)]
	public string? Field19 { get; set; }

    /// <summary>
    /// Density
    /// </summary>
	[CramField(20)]
	public string? Field20 { get; set; }

    /// <summary>
    /// Tar Point
    /// </summary>
	[CramField(21)]
	public string? Field21 { get; set; }

    /// <summary>
    /// Penetration
    /// </summary>
	[CramField(22)]
	public string? Field22 { get; set; }

    /// <summary>
    /// NSV Viscosity
    /// </summary>
	[CramField(23)]
	public string? Field23 { get; set; }

    /// <summary>
    /// Polish Value
    /// </summary>
	[CramField(24)]
	public string? Field24 { get; set; }

    /// <summary>
    /// Stability
    /// </summary>
	[CramField(25)]
	public string? Field25 { get; set; }

    /// <summary>
    /// SP-TROXLER
    /// </summary>
	[CramField(26)]
	public string? Field26 { get; set; }

    /// <summary>
    /// Volume Reduction %
    /// </summary>
	[CramField(27)]
	public string? Field27 { get; set; }

    /// <summary>
    /// DV-BROOKFIELD
    /// </summary>
	[CramField(28)]
	public string? Field28 { get; set; }

    /// <summary>
    /// Bending - Beam
    /// </summary>
	[CramField(29)]
	public string? Field29 { get; set; }

    /// <summary>
    /// Marshall Data
    /// </summary>
	[CramField(30)]
	public string? Field30 { get; set; }

    /// <summary>
    /// Tensile Strength
    /// </summary>
	[CramField(31)]
	public string? Field31 { get; set; }

    /// <summary>
    /// Resilient Modulus
    /// </summary>
	[CramField(32)]
	public string? Field32 { get; set; }

    /// <summary>
    /// Duty Cycle-selflevel
    /// </summary>
	[CramField(33)]
	public string? Field33 { get; set; }

    /// <summary>
    /// BOB Number
    /// </summary>
	[CramField(34)]
	public string? Field34 { get; set; }

    /// <summary>
    /// Grade
    /// </summary>
	[CramField(35)]
	public string? Field35 { get; set; }

    /// <summary>
    /// Airvoid Content
    /// </summary>
	[CramField(36)]
	public string? Field36 { get; set; }

    /// <summary>
    /// Duty Cycle
    /// </summary>
	[CramField(37)]
	public string? Field37 { get; set; }

    /// <summary>
    /// Lift Rating
    /// </summary>
	[CramField(38)]
	public string? Field38 { get; set; }

    /// <summary>
    /// Sizer
    /// </summary>
	[CramField(39)]
	public string? Field39 { get; set; }

    /// <summary>
    /// Sizer Value
    /// </summary>
	[CramField(40)]
	public string? Field40 { get; set; }

    /// <summary>
    /// Finisher
    /// </summary>
	[CramField(41)]
	public string? Field41 { get; set; }

    /// <summary>
    /// Finisher Value
    /// </summary>
	[CramField(42)]
	public string? Field42 { get; set; }

    /// <summary>
    /// Feet/Hour/Ton
    /// </summary>
	[CramField(43)]
	public string? Field43 { get; set; }

    /// <summary>
    /// Tons/Feet/Hr/Ton
    /// </summary>
	[CramField(44)]
	public string? Field44 { get; set; }

    /// <summary>
    /// Ton/Hour
    /// </summary>
	[CramField(45)]
	public string? Field45 { get; set; }

    /// <summary>
    /// Drum/Hot Mix
    /// </summary>
	[CramField(46)]
	public string? Field46 { get; set; }

    /// <summary>
    /// Aggregate ID Number
    /// </summary>
	[CramField(47)]
	public string? Field47 { get; set; }

    /// <summary>
    /// Payee
    /// </summary>
	[CramField(48)]
	public string? Field48 { get; set; }

    /// <summary>
    /// Added Fiber
    /// </summary>
	[CramField(49)]
	public string? Field49 { get; set; }

    /// <summary>
    /// Pre-set Temp
    /// </summary>
	[CramField(50)]
	public string? Field50 { get; set; }

    /// <summary>
    /// Initial Heating
    /// </summary>
	[CramField(51)]
	public string? Field51 { get; set; }

    /// <summary>
    /// Polisher Value
    /// </summary>
	[CramField(52)]
	public string? Field52 { get; set; }

    /// <summary>
    /// Maximum Depth
    /// </summary>
	[CramField(53)]
	public string? Field53 { get; set; }

    /// <summary>
    /// Dosage Rate
    /// </summary>
	[CramField(54)]
	public string? Field54 { get; set; }

    /// <summary>
    /// Polish Value
    /// </summary>
	[CramField(55)]
	public string? Field55 { get; set; }

    /// <summary>
    /// TROXLER B/A
    /// </summary>
	[CramField(56)]
	public string? Field56 { get; set; }

    /// <summary>
    /// D/F Ratio
    /// </summary>
	[CramField(57)]
	public string? Field57 { get; set; }

    /// <summary>
    /// Class of Mixture
    /// </summary>
	[CramField(58)]
	public string? Field58 { get; set; }

    /// <summary>
    /// Maximum Temperature
    /// </summary>
	[CramField(59)]
	public string? Field59 { get; set; }

    /// <summary>
    /// Navigation to the posted totals for this serial number. It has no CramField, so it is filled
    /// by relationship loading, not from the record, and stays null until loaded.
    /// </summary>
    public SerialNumberPosted? SerialNumberPosted { get; set; }

}

/// <summary>
/// Posted quantity and money history for one serial number under the "!&lt;" layout. Id has no
/// CramField, so it is the key shared with SerialNumber, not a stored field position.
/// </summary>
[CramTable("!<")]
public class SerialNumberPosted
{
    /// <summary>
    /// Serial number
    /// </summary>
	public string? Id { get; set; }

    /// <summary>
    /// Field 0 is the posting date, so field numbers here start one place after the key, as they do
    /// in the other posted layouts.
    /// </summary>
    [CramField(0)]
    public DateTime? Date { get; set; }

    /// <summary>
    /// Quantity on Hand
    /// </summary>
	[CramField(1)]
	public decimal QuantityOnHand { get; set; }

    /// <summary>
    /// Units Sold
    /// </summary>
	[CramField(2)]
	public decimal SellQuantity { get; set; }

    /// <summary>
    /// Rebate Money
    /// </summary>
	[CramField(3)]
	public decimal RebateQuantity { get; set; }

    /// <summary>
    /// Invoice Number
    /// </summary>
	[CramField(4)]
	public string? InvoicePtr { get; set; }

    /// <summary>
    /// Transaction number
    /// </summary>
	[CramField(5)]
	public string? BillPtr { get; set; }

    /// <summary>
    /// Materials Ticket
    /// </summary>
	[CramField(6)]
	public string? MaterialPtr { get; set; }

    /// <summary>
    /// Service Invoice No.
    /// </summary>
	[CramField(7)]
	public string? ServiceInvoicePtr { get; set; }

    /// <summary>
    /// Quote number
    /// </summary>
	[CramField(8)]
	public string? OrderPtr { get; set; }

    /// <summary>
    /// Transaction number
    /// </summary>
	[CramField(9)]
	public string? PoPtr { get; set; }

    /// <summary>
    /// Buy Amount
    /// </summary>
	[CramField(10)]
	public decimal BuyAmount { get; set; }

    /// <summary>
    /// Paid Amount
    /// </summary>
	[CramField(11)]
	public decimal ApPayAmount { get; set; }

    /// <summary>
    /// Sell Amount
    /// </summary>
	[CramField(12)]
	public decimal SellAmount { get; set; }

    /// <summary>
    /// Received
    /// </summary>
	[CramField(13)]
	public decimal ArPayAmount { get; set; }

    /// <summary>
    /// Service Amount
    /// </summary>
	[CramField(14)]
	public decimal ServiceAmount { get; set; }

    /// <summary>
    /// Setup Amount
    /// </summary>
	[CramField(15)]
	public decimal SetupAmount { get; set; }

    /// <summary>
    /// Bought to Date
    /// </summary>
	[CramField(16)]
	public decimal PriorBuy { get; set; }

    /// <summary>
    /// Sold to Date
    /// </summary>
	[CramField(17)]
	public decimal PriorSell { get; set; }

    /// <summary>
    /// Customer Order Commitment
    /// </summary>
	[CramField(18)]
	public decimal CustomerOrder { get; set; }

    /// <summary>
    /// Purchase Order Committment
    /// </summary>
	[CramField(19)]
	public decimal VendorOrder { get; set; }

    /// <summary>
    /// Date of last sale
    /// </summary>
	[CramField(20)]
	public DateTime? SaleDate { get; set; }

    /// <summary>
    /// Cumulative Volume Discount
    /// </summary>
	[CramField(21)]
	public decimal FreightAdjustment { get; set; }

    /// <summary>
    /// Primary Cost Account
    /// </summary>
	[CramField(22)]
	public long GlAccountId { get; set; }

    /// <summary>
    /// Setup Hours
    /// </summary>
	[CramField(23)]
	public decimal Custom23 { get; set; }

    /// <summary>
    /// Back reference to the serial record. With SerialNumber.SerialNumberPosted it forms a
    /// one-to-one pair; it is null until the relationship is loaded.
    /// </summary>
    public SerialNumber? SerialNumber { get; set; }
}


}
