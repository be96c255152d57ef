/*
 * Maps an outbound scale ticket to CRAM table O with 97 numbered fields, 0 through 96, in
 * declaration order. Fields 0–29 hold the ticket itself: description, bushels, scale and load-out
 * details, and two weighings, each a gross and tare weight with date and time, around a single
 * NetWeight. Fields 30–96 all carry the ST prefix: item, name, address and three direction lines,
 * feed values, nine medication entries of item, amount and expiry, ten spares, ten ingredient
 * lines and seven extra items. Apart from Id, GrossBushels, the weights and the dates, every
 * property is a string that starts empty.
 */
using CRAM;
using System;

namespace CalvaTra.DataModels.ScaleTicket
{
    [CramTable("O")]
    public class ScaleTicketOutbound
    {
        /// <summary>
        /// Id is a long, while every weight below is an int.
        /// </summary>
        [CramField(0)]
        public long Id { get; set; }

        [CramField(1)]
        public string Description { get; set; } = string.Empty;

        [CramField(2)]
        public string Spare0 { get; set; } = string.Empty;

        /// <summary>
        /// GrossBushels is the only decimal in the class; it starts at 0 because it has no
        /// initializer.
        /// </summary>
        [CramField(3)]
        public decimal GrossBushels { get; set; }

        [CramField(4)]
        public string CleanOutMethod { get; set; } = string.Empty;

        [CramField(5)]
        public string ScaleId { get; set; } = string.Empty;

        [CramField(6)]
        public string Weighmaster { get; set; } = string.Empty;

        [CramField(7)]
        public string LastHauled { get; set; } = string.Empty;

        [CramField(8)]
        public string LoadOutBins { get; set; } = string.Empty;

        [CramField(9)]
        public string Truck { get; set; } = string.Empty;

        [CramField(10)]
        public string TruckPockets { get; set; } = string.Empty;

        [CramField(11)]
        public string Organic { get; set; } = string.Empty;

        [CramField(12)]
        public string DriverOnOff { get; set; } = string.Empty;

        [CramField(13)]
        public string NewData { get; set; } = string.Empty;

        /// <summary>
        /// ItemDescription and FarmBin are separate from STItem and STFarmBin in the ST block; both
        /// pairs exist side by side.
        /// </summary>
        [CramField(14)]
        public string ItemDescription { get; set; } = string.Empty;

        [CramField(15)]
        public string FarmBin { get; set; } = string.Empty;

        [CramField(16)]
        public string ShipTo { get; set; } = string.Empty;

        /// <summary>
        /// The first weighing occupies slots 17–22: weight as int, date as DateTime?, time as a
        /// separate string.
        /// </summary>
        [CramField(17)]
        public int GrossWeight1 { get; set; }

        /// <summary>
        /// Dates are nullable, so an unset date stays null rather than DateTime.MinValue.
        /// </summary>
        [CramField(18)]
        public DateTime? GrossDate1 { get; set; }

        [CramField(19)]
        public string GrossTime1 { get; set; } = string.Empty;

        [CramField(20)]
        public int TareWeight1 { get; set; }

        [CramField(21)]
        public DateTime? TareDate1 { get; set; }

        [CramField(22)]
        public string TareTime1 { get; set; } = string.Empty;

        /// <summary>
        /// A single NetWeight at slot 23 serves both weighings; this class stores it and does not
        /// compute it from either gross and tare pair.
        /// </summary>
        [CramField(23)]
        public int NetWeight { get; set; }

        /// <summary>
        /// The second weighing repeats the first layout at 24–29, offset by 7 slots: GrossWeight1
        /// is 17, GrossWeight2 is 24.
        /// </summary>
        [CramField(24)]
        public int GrossWeight2 { get; set; }

        [CramField(25)]
        public DateTime? GrossDate2 { get; set; }

        [CramField(26)]
        public string GrossTime2 { get; set; } = string.Empty;

        [CramField(27)]
        public int TareWeight2 { get; set; }

        [CramField(28)]
        public DateTime? TareDate2 { get; set; }

        [CramField(29)]
        public string TareTime2 { get; set; } = string.Empty;

        /// <summary>
        /// STItem at 30 opens the ST block immediately after TareTime2 at 29.
        /// </summary>
        [CramField(30)]
        public string STItem { get; set; } = string.Empty;

        [CramField(31)]
        public string STName { get; set; } = string.Empty;

        [CramField(32)]
        public string STAttn { get; set; } = string.Empty;

        [CramField(33)]
        public string STAddress { get; set; } = string.Empty;

        [CramField(34)]
        public string STCSZ { get; set; } = string.Empty;

        /// <summary>
        /// Directions are split over three fixed fields, 35–37, so longer text has to be broken
        /// across them by the caller.
        /// </summary>
        [CramField(35)]
        public string STDirections1 { get; set; } = string.Empty;

        [CramField(36)]
        public string STDirections2 { get; set; } = string.Empty;

        [CramField(37)]
        public string STDirections3 { get; set; } = string.Empty;

        [CramField(38)]
        public string STFarmBin { get; set; } = string.Empty;

        /// <summary>
        /// Feed values are text, so a numeric reading such as a protein percentage must be parsed
        /// before use.
        /// </summary>
        [CramField(39)]
        public string STCrudeProtein { get; set; } = string.Empty;

        [CramField(40)]
        public string STCrudeFat { get; set; } = string.Empty;

        [CramField(41)]
        public string STCrude { get; set; } = string.Empty;

        [CramField(42)]
        public string STFeedRate { get; set; } = string.Empty;

        /// <summary>
        /// Medication entries come in triples of item, amount and expiry: entry k uses slots 43+3k,
        /// 44+3k and 45+3k, so entry 5 is 58, 59 and 60, and entry 8 ends at 69.
        /// </summary>
        [CramField(43)]
        public string STMedItem0 { get; set; } = string.Empty;

        [CramField(44)]
        public string STMedAmount0 { get; set; } = string.Empty;

        /// <summary>
        /// Expiry is a string here, unlike the DateTime? weighing dates, so no date validation
        /// applies to it.
        /// </summary>
        [CramField(45)]
        public string STMedExpire0 { get; set; } = string.Empty;

        [CramField(46)]
        public string STMedItem1 { get; set; } = string.Empty;

        [CramField(47)]
        public string STMedAmount1 { get; set; } = string.Empty;

        [CramField(48)]
        public string STMedExpire1 { get; set; } = string.Empty;

        [CramField(49)]
        public string STMedItem2 { get; set; } = string.Empty;

        [CramField(50)]
        public string STMedAmount2 { get; set; } = string.Empty;

        [CramField(51)]
        public string STMedExpire2 { get; set; } = string.Empty;

        [CramField(52)]
        public string STMedItem3 { get; set; } = string.Empty;

        [CramField(53)]
        public string STMedAmount3 { get; set; } = string.Empty;

        [CramField(54)]
        public string STMedExpire3 { get; set; } = string.Empty;

        [CramField(55)]
        public string STMedItem4 { get; set; } = string.Empty;

        [CramField(56)]
        public string STMedAmount4 { get; set; } = string.Empty;

        [CramField(57)]
        public string STMedExpire4 { get; set; } = string.Empty;

        [CramField(58)]
        public string STMedItem5 { get; set; } = string.Empty;

        [CramField(59)]
        public string STMedAmount5 { get; set; } = string.Empty;

        [CramField(60)]
        public string STMedExpire5 { get; set; } = string.Empty;

        [CramField(61)]
        public string STMedItem6 { get; set; } = string.Empty;

        [CramField(62)]
        public string STMedAmount6 { get; set; } = string.Empty;

        [CramField(63)]
        public string STMedExpire6 { get; set; } = string.Empty;

        [CramField(64)]
        public string STMedItem7 { get; set; } = string.Empty;

        [CramField(65)]
        public string STMedAmount7 { get; set; } = string.Empty;

        [CramField(66)]
        public string STMedExpire7 { get; set; } = string.Empty;

        [CramField(67)]
        public string STMedItem8 { get; set; } = string.Empty;

        [CramField(68)]
        public string STMedAmount8 { get; set; } = string.Empty;

        [CramField(69)]
        public string STMedExpire8 { get; set; } = string.Empty;

        /// <summary>
        /// Ten spare strings, with STSpare k at slot 70+k, so STSpare9 is 79.
        /// </summary>
        [CramField(70)]
        public string STSpare0 { get; set; } = string.Empty;

        [CramField(71)]
        public string STSpare1 { get; set; } = string.Empty;

        [CramField(72)]
        public string STSpare2 { get; set; } = string.Empty;

        [CramField(73)]
        public string STSpare3 { get; set; } = string.Empty;

        [CramField(74)]
        public string STSpare4 { get; set; } = string.Empty;

        [CramField(75)]
        public string STSpare5 { get; set; } = string.Empty;

        [CramField(76)]
        public string STSpare6 { get; set; } = string.Empty;

        [CramField(77)]
        public string STSpare7 { get; set; } = string.Empty;

        [CramField(78)]
        public string STSpare8 { get; set; } = string.Empty;

        [CramField(79)]
        public string STSpare9 { get; set; } = string.Empty;

        /// <summary>
        /// Ingredient lines follow the same pattern at 80+k, from 80 to 89.
        /// </summary>
        [CramField(80)]
        public string STIngredients0 { get; set; } = string.Empty;

        [CramField(81)]
        public string STIngredients1 { get; set; } = string.Empty;

        [CramField(82)]
        public string STIngredients2 { get; set; } = string.Empty;

        [CramField(83)]
        public string STIngredients3 { get; set; } = string.Empty;

        [CramField(84)]
        public string STIngredients4 { get; set; } = string.Empty;

        [CramField(85)]
        public string STIngredients5 { get; set; } = string.Empty;

        [CramField(86)]
        public string STIngredients6 { get; set; } = string.Empty;

        [CramField(87)]
        public string STIngredients7 { get; set; } = string.Empty;

        [CramField(88)]
        public string STIngredients8 { get; set; } = string.Empty;

        [CramField(89)]
        public string STIngredients9 { get; set; } = string.Empty;

        /// <summary>
        /// There are only seven extra items, 0–6, at 90+k; STExtraItem6 at 96 is the last slot, so
        /// a new field would take 97.
        /// </summary>
        [CramField(90)]
        public string STExtraItem0 { get; set; } = string.Empty;

        [CramField(91)]
        public string STExtraItem1 { get; set; } = string.Empty;

        [CramField(92)]
        public string STExtraItem2 { get; set; } = string.Empty;

        [CramField(93)]
        public string STExtraItem3 { get; set; } = string.Empty;

        [CramField(94)]
        public string STExtraItem4 { get; set; } = string.Empty;

        [CramField(95)]
        public string STExtraItem5 { get; set; } = string.Empty;

        [CramField(96)]
        public string STExtraItem6 { get; set; } = string.Empty;
    }
}
