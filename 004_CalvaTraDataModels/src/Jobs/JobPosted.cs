/*
 * Holds a dated record under table code "!J", with nine unnamed decimal values at positions 1 to 9
 * and twelve string fields at 10 to 21 whose names end in Ptr. Unlike JobCostPosted, its decimals
 * are not nullable, so an absent value reads as 0. Id carries no CramField.
 */
using JalvaZo.Attributes;
using System;

namespace CalvaTra.DataModels.Jobs
{
    [CramTable("!J")]
    public class JobPosted
    {
        public string Id { get; set; }
        [CramField(0)] public DateTime? Date { get; set; }
        [CramField(1)] public decimal Unknown1 { get; set; }
        [CramField(2)] public decimal Unknown2 { get; set; }
        [CramField(3)] public decimal Unknown3 { get; set; }
        [CramField(4)] public decimal Unknown4 { get; set; }
        [CramField(5)] public decimal Unknown5 { get; set; }
        [CramField(6)] public decimal Unknown6 { get; set; }
        [CramField(7)] public decimal Unknown7 { get; set; }
        [CramField(8)] public decimal Unknown8 { get; set; }
        [CramField(9)] public decimal Unknown9 { get; set; }
        /// <summary>
        /// Each Ptr field is a plain string with no ForeignTable link, so nothing in this type ties
        /// it to a particular target type.
        /// </summary>
        [CramField(10)] public string TimeCardPtr { get; set; }
        [CramField(11)] public string MaterialSheetPtr { get; set; }
        [CramField(12)] public string EstimatePtr1 { get; set; }
        [CramField(13)] public string ApPtr { get; set; }
        [CramField(14)] public string ArPtr { get; set; }
        [CramField(15)] public string PoPtr { get; set; }
        [CramField(16)] public string OpenMaterialSheetPtr { get; set; }
        [CramField(17)] public string EstimatePtr2 { get; set; }
        [CramField(18)] public string FinishJobPtr { get; set; }
        [CramField(19)] public string TelephoneLogPtr { get; set; }
        [CramField(20)] public string Custom1Ptr { get; set; }
        [CramField(21)] public string Custom2Ptr { get; set; }
    }
}
