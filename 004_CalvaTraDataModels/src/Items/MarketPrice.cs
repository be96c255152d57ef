#nullable enable
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using HotChocolate;


namespace CalvaTra.DataModels.Items

{
/// <summary>
/// Market price grid for one product. Per the field comments, Price01 to Price20 step by 10 miles
/// out to 200, Price21 to Price40 repeat the steps with +.5, and Price42 to FuelPrice repeat them
/// with +.25 fuel surcharge, so Price43 is the 10-mile price plus .25. Field 41 is text and breaks
/// the run of decimals. The comments on fields 62 to 80 repeat labels already used in earlier
/// blocks, so the column meaning has to come from the field number, not the label. Changing any
/// number shifts every later column.
/// </summary>
public class MarketPrice
{
    /// <summary>
    /// FOB Product Pickup
    /// </summary>
	[CramField(0)]
	public long Id { get; set; }

    /// <summary>
    /// FOB Delivered 10 Miles
    /// </summary>
	[CramField(1)]
	public decimal Price01 { get; set; }

    /// <summary>
    /// FOB Delivered 20 Miles
    /// </summary>
	[CramField(2)]
	public decimal Price02 { get; set; }

    /// <summary>
    /// FOB Delivered 30 Miles
    /// </summary>
	[CramField(3)]
	public decimal Price03 { get; set; }

    /// <summary>
    /// FOB Delivered 40 Miles
    /// </summary>
	[CramField(4)]
	public decimal Price04 { get; set; }

    /// <summary>
    /// FOB Delivered 50 Miles
    /// </summary>
	[CramField(5)]
	public decimal Price05 { get; set; }

    /// <summary>
    /// FOB Delivered 60 Miles
    /// </summary>
	[CramField(6)]
	public decimal Price06 { get; set; }

    /// <summary>
    /// FOB Delivered 70 Miles
    /// </summary>
	[CramField(7)]
	public decimal Price07 { get; set; }

    /// <summary>
    /// FOB Delivered 80 Miles
    /// </summary>
	[CramField(8)]
	public decimal Price08 { get; set; }

    /// <summary>
    /// FOB Delivered 90 Miles
    /// </summary>
	[CramField(9)]
	public decimal Price09 { get; set; }

    /// <summary>
    /// FOB Delivered 100 Miles
    /// </summary>
	[CramField(10)]
	public decimal Price10 { get; set; }

    /// <summary>
    /// FOB Delivered 110
    /// </summary>
	[CramField(11)]
	public decimal Price11 { get; set; }

    /// <summary>
    /// FOB Delivered 120 Miles
    /// </summary>
	[CramField(12)]
	public decimal Price12 { get; set; }

    /// <summary>
    /// FOB Delivered 130 Miles
    /// </summary>
	[CramField(13)]
	public decimal Price13 { get; set; }

    /// <summary>
    /// FOB Delivered 140 Miles
    /// </summary>
	[CramField(14)]
	public decimal Price14 { get; set; }

    /// <summary>
    /// FOB Delivered 150 Miles
    /// </summary>
	[CramField(15)]
	public decimal Price15 { get; set; }

    /// <summary>
    /// FOB Delivered 160 Miles
    /// </summary>
	[CramField(16)]
	public decimal Price16 { get; set; }

    /// <summary>
    /// FOB Delivered 170 Miles
    /// </summary>
	[CramField(17)]
	public decimal Price17 { get; set; }

    /// <summary>
    /// FOB Delivered 180 Miles
    /// </summary>
	[CramField(18)]
	public decimal Price18 { get; set; }

    /// <summary>
    /// FOB Delivered 190 Miles
    /// </summary>
	[CramField(19)]
	public decimal Price19 { get; set; }

    /// <summary>
    /// FOB Delivered 200 Miles
    /// </summary>
	[CramField(20)]
	public decimal Price20 { get; set; }

    /// <summary>
    /// Product Pickup +.5 line 01 no disc
    /// </summary>
	[CramField(21)]
	public decimal Price21 { get; set; }

    /// <summary>
    /// FOB Delivered 10 Miles +.5 no disc
    /// </summary>
	[CramField(22)]
	public decimal Price22 { get; set; }

    /// <summary>
    /// FOB Delivered 20 Miles +.5 no disc
    /// </summary>
	[CramField(23)]
	public decimal Price23 { get; set; }

    /// <summary>
    /// FOB Delivered 30 Miles +.5 no disc
    /// </summary>
	[CramField(24)]
	public decimal Price24 { get; set; }

    /// <summary>
    /// FOB Delivered 40 Miles +.5 no disc
    /// </summary>
	[CramField(25)]
	public decimal Price25 { get; set; }

    /// <summary>
    /// FOB Delivered 50 Miles +.5 no disc
    /// </summary>
	[CramField(26)]
	public decimal Price26 { get; set; }

    /// <summary>
    /// FOB Delivered 60 Miles +.5 no disc
    /// </summary>
	[CramField(27)]
	public decimal Price27 { get; set; }

    /// <summary>
    /// FOB Delivered 70 Miles +.5 no disc
    /// </summary>
	[CramField(28)]
	public decimal Price28 { get; set; }

    /// <summary>
    /// FOB Delivered 80 Miles +.5 no disc
    /// </summary>
	[CramField(29)]
	public decimal Price29 { get; set; }

    /// <summary>
    /// FOB Delivered 90 Miles +.5 no disc
    /// </summary>
	[CramField(30)]
	public decimal Price30 { get; set; }

    /// <summary>
    /// FOB Delivered 100 Miles +.5 no disc
    /// </summary>
	[CramField(31)]
	public decimal Price31 { get; set; }

    /// <summary>
    /// FOB Delivered 110 +.5 no disc
    /// </summary>
	[CramField(32)]
	public decimal Price32 { get; set; }

    /// <summary>
    /// FOB Delivered 120 Miles +.5 no disc
    /// </summary>
	[CramField(33)]
	public decimal Price33 { get; set; }

    /// <summary>
    /// FOB Delivered 130 Miles +.5 no disc
    /// </summary>
	[CramField(34)]
	public decimal Price34 { get; set; }

    /// <summary>
    /// FOB Delivered 140 Miles +.5 no disc
    /// </summary>
	[CramField(35)]
	public decimal Price35 { get; set; }

    /// <summary>
    /// FOB Delivered 150 Miles +.5 no disc
    /// </summary>
	[CramField(36)]
	public decimal Price36 { get; set; }

    /// <summary>
    /// FOB Delivered 160 Miles +.5 no disc
    /// </summary>
	[CramField(37)]
	public decimal Price37 { get; set; }

    /// <summary>
    /// FOB Delivered 170 Miles +.5 no disc
    /// </summary>
	[CramField(38)]
	public decimal Price38 { get; set; }

    /// <summary>
    /// FOB Delivered 180 Miles +.5 no disc
    /// </summary>
	[CramField(39)]
	public decimal Price39 { get; set; }

    /// <summary>
    /// FOB Delivered 190 Miles +.5 no disc
    /// </summary>
	[CramField(40)]
	public decimal Price40 { get; set; }

    /// <summary>
    /// Additonal market
    /// </summary>
	[CramField(41)]
	public string Tone { get; set; } = string.Empty;

    /// <summary>
    /// Product Pickup +.25 Fuel Surcharge
    /// </summary>
	[CramField(42)]
	public decimal Price42 { get; set; }

    /// <summary>
    /// FOB Delivered 10 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(43)]
	public decimal Price43 { get; set; }

    /// <summary>
    /// FOB Delivered 20 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(44)]
	public decimal Price44 { get; set; }

    /// <summary>
    /// FOB Delivered 30 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(45)]
	public decimal Price45 { get; set; }

    /// <summary>
    /// FOB Delivered 40 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(46)]
	public decimal Price46 { get; set; }

    /// <summary>
    /// FOB Delivered 50 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(47)]
	public decimal Price47 { get; set; }

    /// <summary>
    /// FOB Delivered 60 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(48)]
	public decimal Price48 { get; set; }

    /// <summary>
    /// FOB Delivered 70 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(49)]
	public decimal Price49 { get; set; }

    /// <summary>
    /// FOB Delivered 80 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(50)]
	public decimal Price50 { get; set; }

    /// <summary>
    /// FOB Delivered 90 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(51)]
	public decimal Price51 { get; set; }

    /// <summary>
    /// FOB Delivered 100 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(52)]
	public decimal Price52 { get; set; }

    /// <summary>
    /// FOB Delivered 110 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(53)]
	public decimal Price53 { get; set; }

    /// <summary>
    /// FOB Delivered 120 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(54)]
	public decimal Price54 { get; set; }

    /// <summary>
    /// FOB Delivered 130 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(55)]
	public decimal Price55 { get; set; }

    /// <summary>
    /// FOB Delivered 140 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(56)]
	public decimal Price56 { get; set; }

    /// <summary>
    /// FOB Delivered 150 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(57)]
	public decimal Price57 { get; set; }

    /// <summary>
    /// FOB Delivered 160 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(58)]
	public decimal Price58 { get; set; }

    /// <summary>
    /// FOB Delivered 170 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(59)]
	public decimal Price59 { get; set; }

    /// <summary>
    /// FOB Delivered 180 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(60)]
	public decimal Price60 { get; set; }

    /// <summary>
    /// FOB Delivered 190 Miles +.25 Fuel Surcharge
    /// </summary>
	[CramField(61)]
	public decimal FuelPrice { get; set; }

    /// <summary>
    /// FOB Delivered 110
    /// </summary>
	[CramField(62)]
	public decimal Price62 { get; set; }

    /// <summary>
    /// FOB Delivered 120 Miles
    /// </summary>
	[CramField(63)]
	public decimal Price63 { get; set; }

    /// <summary>
    /// FOB Delivered 130 Miles
    /// </summary>
	[CramField(64)]
	public decimal Price64 { get; set; }

    /// <summary>
    /// FOB Delivered 140 Miles
    /// </summary>
	[CramField(65)]
	public decimal Price65 { get; set; }

    /// <summary>
    /// FOB Delivered 150 Miles
    /// </summary>
	[CramField(66)]
	public decimal Price66 { get; set; }

    /// <summary>
    /// FOB Delivered 160 Miles
    /// </summary>
	[CramField(67)]
	public decimal Price67 { get; set; }

    /// <summary>
    /// FOB Delivered 170 Miles
    /// </summary>
	[CramField(68)]
	public decimal Price68 { get; set; }

    /// <summary>
    /// FOB Delivered 180 Miles
    /// </summary>
	[CramField(69)]
	public decimal Price69 { get; set; }

    /// <summary>
    /// FOB Delivered 190 Miles
    /// </summary>
	[CramField(70)]
	public decimal Price70 { get; set; }

    /// <summary>
    /// FOB Delivered 200 Miles
    /// </summary>
	[CramField(71)]
	public decimal Price71 { get; set; }

    /// <summary>
    /// Product Pickup +.5 line 01
    /// </summary>
	[CramField(72)]
	public decimal Price72 { get; set; }

    /// <summary>
    /// FOB Delivered 10 Miles +.5
    /// </summary>
	[CramField(73)]
	public decimal Price73 { get; set; }

    /// <summary>
    /// FOB Delivered 20 Miles +.5
    /// </summary>
	[CramField(74)]
	public decimal Price74 { get; set; }

    /// <summary>
    /// FOB Delivered 30 Miles +.5
    /// </summary>
	[CramField(75)]
	public decimal Price75 { get; set; }

    /// <summary>
    /// FOB Delivered 40 Miles +.5
    /// </summary>
	[CramField(76)]
	public decimal Price76 { get; set; }

    /// <summary>
    /// FOB Delivered 50 Miles +.5
    /// </summary>
	[CramField(77)]
	public decimal Price77 { get; set; }

    /// <summary>
    /// FOB Delivered 60 Miles +.5
    /// </summary>
	[CramField(78)]
	public decimal Price78 { get; set; }

    /// <summary>
    /// FOB Delivered 70 Miles +.5
    /// </summary>
	[CramField(79)]
	public decimal Price79 { get; set; }

    /// <summary>
    /// FOB Delivered 80 Miles 
    /// </summary>
	[CramField(80)]
	public decimal Price80 { get; set; }

}


}
