/*
 * Maps an inbound scale ticket to CRAM table I, numbered 0 through 41 without gaps. Unlike
 * ScaleTicket it names no foreign tables, stores seller and buyer details inline, uses int
 * weights, and initializes every string to empty. After the weighing and driver fields come
 * purchase, origin and transport details, then quality results such as moisture, toxins and acid
 * levels.
 */
using CRAM;
using System;

namespace CalvaTra.DataModels.ScaleTicket
{
    [CramTable("I")]
    public class ScaleTicketInbound
    {
        [CramField(0)]
        public long Id { get; set; }

        [CramField(1)]
        public string Description { get; set; } = string.Empty;

        [CramField(2)]
        public string WeighMaster { get; set; } = string.Empty;

        [CramField(3)]
        public string SellerName { get; set; } = string.Empty;

        [CramField(4)]
        public string SellerAddress { get; set; } = string.Empty;

        [CramField(5)]
        public string SellerZip { get; set; } = string.Empty;

        [CramField(6)]
        public string BuyerName { get; set; } = string.Empty;

        [CramField(7)]
        public string BuyerAddress { get; set; } = string.Empty;

        [CramField(8)]
        public string BuyerZip { get; set; } = string.Empty;

        [CramField(9)]
        public string VehicleLicense { get; set; } = string.Empty;

        [CramField(10)]
        public string TrailerLicense { get; set; } = string.Empty;

        [CramField(11)]
        public string CleanTruckCertifier { get; set; } = string.Empty;

        [CramField(12)]
        public string ScaleId { get; set; } = string.Empty;

        /// <summary>
        /// Weights are int here while ScaleTicket uses long for the same readings, so values copy
        /// into ScaleTicket implicitly but the other way needs a cast.
        /// </summary>
        [CramField(13)]
        public int GrossWeight { get; set; }

        [CramField(14)]
        public DateTime? GrossDate { get; set; }

        [CramField(15)]
        public string GrossTime { get; set; } = string.Empty;

        [CramField(16)]
        public int TareWeight { get; set; }

        [CramField(17)]
        public DateTime? TareDate { get; set; }

        [CramField(18)]
        public string TareTime { get; set; } = string.Empty;

        /// <summary>
        /// NetWeight is stored, not computed; this class does not derive it from GrossWeight and
        /// TareWeight.
        /// </summary>
        [CramField(19)]
        public int NetWeight { get; set; }

        [CramField(20)]
        public string DriverOnOff { get; set; } = string.Empty;

        [CramField(21)]
        public string DriverSignature { get; set; } = string.Empty;

        /// <summary>
        /// PO is an int, so a purchase-order reference containing letters or exceeding int.MaxValue
        /// cannot be held here.
        /// </summary>
        [CramField(22)]
        public int PO { get; set; }

        [CramField(23)]
        public string ItemId { get; set; } = string.Empty;

        [CramField(24)]
        public string InMillDestination { get; set; } = string.Empty;

        [CramField(25)]
        public string VendorBOL { get; set; } = string.Empty;

        [CramField(26)]
        public string TransportCompany { get; set; } = string.Empty;

        [CramField(27)]
        public string Origin { get; set; } = string.Empty;

        [CramField(28)]
        public string VesselId { get; set; } = string.Empty;

        [CramField(29)]
        public string LastHauled { get; set; } = string.Empty;

        [CramField(30)]
        public string CleanOutMethod { get; set; } = string.Empty;

        [CramField(31)]
        public string Note { get; set; } = string.Empty;

        /// <summary>
        /// Moisture through Toxins have no initializer and start at 0m with scale 0.
        /// </summary>
        [CramField(32)]
        public decimal Moisture { get; set; }

        [CramField(33)]
        public decimal TestWeight { get; set; }

        [CramField(34)]
        public decimal ForeignMatter { get; set; }

        [CramField(35)]
        public decimal Toxins { get; set; }

        [CramField(36)]
        public string Composed { get; set; } = string.Empty;

        [CramField(37)]
        public string QCCheck { get; set; } = string.Empty;

        /// <summary>
        /// 0.00m equals zero but carries two decimal places, so an untouched OleicAcid formats as
        /// "0.00" while an untouched Moisture formats as "0".
        /// </summary>
        [CramField(38)]
        public decimal OleicAcid { get; set; } = 0.00m;

        [CramField(39)]
        public decimal LonoleicAcid { get; set; } = 0.00m;

        [CramField(40)]
        public decimal NGMOLevel { get; set; } = 0.00m;

        [CramField(41)]
        public decimal GrossBushels { get; set; } = 0.00m;
    }
}
