/*
 * Maps a scale ticket record to CRAM table T with 37 numbered fields, 0 through 36. It holds the
 * parties, vehicle, item and bin, gross, tare and net weights, test readings and a signature
 * reference. Five fields name a ForeignTable: customer, vendor, item, bin and signature, with the
 * bin pointing at the Item table just like the item itself.
 */
using CRAM;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Deposits;
using System;

namespace CalvaTra.DataModels.ScaleTicket
{
    [CramTable("T")]
    public class ScaleTicket
    {
        [CramField(0)]
        public long Id { get; set; }

        [CramField(1)]
        public string? Description { get; set; }

        [CramField(2)]
        public string? WeighMaster { get; set; }

        /// <summary>
        /// ForeignTable ties the stored id to the Customer type; the property itself stays a plain
        /// string id, not a loaded object.
        /// </summary>
        [CramField(3, ForeignTable = typeof(Customer))]
        public string? CustomerId { get; set; }

        [CramField(4, ForeignTable = typeof(Vendor))]
        public string? VendorId { get; set; }

        [CramField(5)]
        public string? Name { get; set; }

        [CramField(6)]
        public string? Attention { get; set; }

        [CramField(7)]
        public string? Address { get; set; }

        [CramField(8)]
        public string? CityStateZip { get; set; }

        [CramField(9)]
        public string? VehicleLicense { get; set; }

        [CramField(10)]
        public string? TrailerLicense { get; set; }

        [CramField(11)]
        public string? CleanTruckCertifier { get; set; }

        [CramField(12, ForeignTable = typeof(Item))]
        public string? ItemId { get; set; }

        [CramField(13)]
        public long GrossWeight { get; set; }

        /// <summary>
        /// Each weighing keeps its date as DateTime? and its time as a separate string, so a full
        /// timestamp has to be assembled from both.
        /// </summary>
        [CramField(14)]
        public DateTime? GrossDate { get; set; }

        [CramField(15)]
        public string? GrossTime { get; set; }

        [CramField(16)]
        public long TareWeight { get; set; }

        [CramField(17)]
        public DateTime? TareDate { get; set; }

        [CramField(18)]
        public string? TareTime { get; set; }

        /// <summary>
        /// NetWeight is a stored field of its own; nothing in this class derives it from
        /// GrossWeight minus TareWeight.
        /// </summary>
        [CramField(19)]
        public long NetWeight { get; set; }

        [CramField(20)]
        public string? DriverOnOff { get; set; }

        [CramField(21)]
        public string? TransactionType { get; set; }

        /// <summary>
        /// Bins are looked up in the Item table, the same ForeignTable as ItemId.
        /// </summary>
        [CramField(22, ForeignTable = typeof(Item))]
        public string? BinId { get; set; }

        [CramField(23)]
        public string? VehicleDescription { get; set; }

        [CramField(24)]
        public string? Remark { get; set; }

        [CramField(25)]
        public decimal SellPrice { get; set; }

        /// <summary>
        /// A numeric id referring to a CreditCardTransaction record, unlike the string ids above.
        /// </summary>
        [CramField(26, ForeignTable = typeof(CreditCardTransaction))]
        public long SignatureId { get; set; }

        [CramField(27)]
        public string? TestItem { get; set; }

        [CramField(28)]
        public DateTime? TestDate { get; set; }

        [CramField(29)]
        public string? TestTime { get; set; }

        [CramField(30)]
        public decimal Moisture { get; set; }

        [CramField(31)]
        public decimal TestWeight { get; set; }

        [CramField(32)]
        public decimal Temperature { get; set; }

        [CramField(33)]
        public decimal ForeignMatter { get; set; }

        [CramField(34)]
        public decimal Spare34 { get; set; }

        [CramField(35)]
        public string? DriverName { get; set; }

        [CramField(36)]
        public string? TruckingCompanyName { get; set; }
    }
}
