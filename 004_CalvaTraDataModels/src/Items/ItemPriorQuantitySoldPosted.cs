#nullable enable
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using HotChocolate;


namespace CalvaTra.DataModels.Items

{
/// <summary>
/// Monthly quantity-sold history for one item under the "!1" layout. Id has no CramField and is the
/// item key. Field 1 holds month to date, and fields 2 to 37 hold 1 to 36 months prior, so
/// MonthsNPrior sits at field N+1; for example, Months12Prior is field 13.
/// </summary>
[CramTable("!1")]
public class ItemPriorQuantitySoldPosted
{
    /// <summary>
    /// Ltem number
    /// </summary>
	public string? Id { get; set; }

    /// <summary>
    /// Posting date at field 0; the month offsets are counted from the period this record covers.
    /// </summary>
    [CramField(0)]
    public DateTime? Date { get; set; }

    /// <summary>
    /// Quantity sold MTD
    /// </summary>
	[CramField(1)]
	public decimal MtdQuantity { get; set; }

    /// <summary>
    /// Quantity sold -l month prior
    /// </summary>
	[CramField(2)]
	public decimal Months1Prior { get; set; }

    /// <summary>
    /// qty sold 2 months prior
    /// </summary>
	[CramField(3)]
	public decimal Months2Prior { get; set; }

    /// <summary>
    /// qty sold 3 months prior
    /// </summary>
	[CramField(4)]
	public decimal Months3Prior { get; set; }

    /// <summary>
    /// qty sold 4 months prior
    /// </summary>
	[CramField(5)]
	public decimal Months4Prior { get; set; }

    /// <summary>
    /// qty sold 5 months prior
    /// </summary>
	[CramField(6)]
	public decimal Months5Prior { get; set; }

    /// <summary>
    /// qty sold 6 months prior
    /// </summary>
	[CramField(7)]
	public decimal Months6Prior { get; set; }

    /// <summary>
    /// qty sold 7 months prior
    /// </summary>
	[CramField(8)]
	public decimal Months7Prior { get; set; }

    /// <summary>
    /// qty sold 8 months prior
    /// </summary>
	[CramField(9)]
	public decimal Months8Prior { get; set; }

    /// <summary>
    /// qty sold 9 months prior
    /// </summary>
	[CramField(10)]
	public decimal Months9Prior { get; set; }

    /// <summary>
    /// qty sold 10 months prior
    /// </summary>
	[CramField(11)]
	public decimal Months10Prior { get; set; }

    /// <summary>
    /// qty sold 11 months prior
    /// </summary>
	[CramField(12)]
	public decimal Months11Prior { get; set; }

    /// <summary>
    /// qty sold 12 months prior
    /// </summary>
	[CramField(13)]
	public decimal Months12Prior { get; set; }

    /// <summary>
    /// qty sold 13 months prior
    /// </summary>
	[CramField(14)]
	public decimal Months13Prior { get; set; }

    /// <summary>
    /// qty sold 14 months prior
    /// </summary>
	[CramField(15)]
	public decimal Months14Prior { get; set; }

    /// <summary>
    /// qty sold 15 months prior
    /// </summary>
	[CramField(16)]
	public decimal Months15Prior { get; set; }

    /// <summary>
    /// qty sold 16 months prior
    /// </summary>
	[CramField(17)]
	public decimal Months16Prior { get; set; }

    /// <summary>
    /// qty sold 17 months prior
    /// </summary>
	[CramField(18)]
	public decimal Months17Prior { get; set; }

    /// <summary>
    /// qty sold 18 months prior
    /// </summary>
	[CramField(19)]
	public decimal Months18Prior { get; set; }

    /// <summary>
    /// qty sold 19 months prior
    /// </summary>
	[CramField(20)]
	public decimal Months19Prior { get; set; }

    /// <summary>
    /// qty sold 20 months prior
    /// </summary>
	[CramField(21)]
	public decimal Months20Prior { get; set; }

    /// <summary>
    /// qty sold 21 months prior
    /// </summary>
	[CramField(22)]
	public decimal Months21Prior { get; set; }

    /// <summary>
    /// qty sold 22 months prior
    /// </summary>
	[CramField(23)]
	public decimal Months22Prior { get; set; }

    /// <summary>
    /// qty sold 23 months prior
    /// </summary>
	[CramField(24)]
	public decimal Months23Prior { get; set; }

    /// <summary>
    /// qty sold 24 months prior
    /// </summary>
	[CramField(25)]
	public decimal Months24Prior { get; set; }

    /// <summary>
    /// qty sold 25 months prior
    /// </summary>
	[CramField(26)]
	public decimal Months25Prior { get; set; }

    /// <summary>
    /// qty sold 26 months prior
    /// </summary>
	[CramField(27)]
	public decimal Months26Prior { get; set; }

    /// <summary>
    /// qty sold 27 months prior
    /// </summary>
	[CramField(28)]
	public decimal Months27Prior { get; set; }

    /// <summary>
    /// qty sold 28 months prior
    /// </summary>
	[CramField(29)]
	public decimal Months28Prior { get; set; }

    /// <summary>
    /// qty sold 29 months prior
    /// </summary>
	[CramField(30)]
	public decimal Months29Prior { get; set; }

    /// <summary>
    /// qty sold 30 months prior
    /// </summary>
	[CramField(31)]
	public decimal Months30Prior { get; set; }

    /// <summary>
    /// qty sold 31 months prior
    /// </summary>
	[CramField(32)]
	public decimal Months31Prior { get; set; }

    /// <summary>
    /// qty sold 32 months prior
    /// </summary>
	[CramField(33)]
	public decimal Months32Prior { get; set; }

    /// <summary>
    /// qty sold 33 months prior
    /// </summary>
	[CramField(34)]
	public decimal Months33Prior { get; set; }

    /// <summary>
    /// qty sold 34 months prior
    /// </summary>
	[CramField(35)]
	public decimal Months34Prior { get; set; }

    /// <summary>
    /// qty sold 35 months prior
    /// </summary>
	[CramField(36)]
	public decimal Months35Prior { get; set; }

    /// <summary>
    /// qty sold 36 months prior
    /// </summary>
	[CramField(37)]
	public decimal Months36Prior { get; set; }

}


}
