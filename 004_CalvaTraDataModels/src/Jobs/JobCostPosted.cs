/*
 * Holds a dated set of job cost totals under table code "!-". Each cost category has three values,
 * in the order month to date, prior month and job to date, at consecutive CramField positions from
 * 1 to 30. Estimates follow at positions 31 to 39. Every number is a nullable decimal, so a
 * missing figure stays null instead of reading as zero.
 */
using JalvaZo.Attributes;
using System;

namespace CalvaTra.DataModels.Jobs
{
    [CramTable("!-")]
    public class JobCostPosted
    {
        /// <summary>
        /// Id carries no CramField, unlike Date and the totals, whose positions start at 0.
        /// </summary>
        public string Id { get; set; }
        [CramField(0)] public DateTime? Date { get; set; }
        /// <summary>
        /// There are three hour sets, numbered 1 to 3, and each takes three positions: set 1 uses 1
        /// to 3, set 2 uses 4 to 6 and set 3 uses 7 to 9.
        /// </summary>
        [CramField(1)] public decimal? MTDHours1 { get; set; }
        [CramField(2)] public decimal? PriorMonthHours1 { get; set; }
        [CramField(3)] public decimal? JTDHours1 { get; set; }
        [CramField(4)] public decimal? MTDHours2 { get; set; }
        [CramField(5)] public decimal? PriorMonthHours2 { get; set; }
        [CramField(6)] public decimal? JTDHours2 { get; set; }
        [CramField(7)] public decimal? MTDHours3 { get; set; }
        [CramField(8)] public decimal? PriorMonthHours3 { get; set; }
        [CramField(9)] public decimal? JTDHours3 { get; set; }
        /// <summary>
        /// Labour cost uses positions 10 to 12 and subcontract or machine uses 13 to 15. Material
        /// and rental quantity uses 16 to 18, and its cost uses 19 to 21.
        /// </summary>
        [CramField(10)] public decimal? MTDLaborCost { get; set; }
        [CramField(11)] public decimal? PriorMonthLaborCost { get; set; }
        [CramField(12)] public decimal? JTDLaborCost { get; set; }
        [CramField(13)] public decimal? MTDSubcontractOrMachine { get; set; }
        [CramField(14)] public decimal? PriorMonthSubcontractOrMachine { get; set; }
        [CramField(15)] public decimal? JTDSubcontractOrMachine { get; set; }
        [CramField(16)] public decimal? MTDMaterialAndRentalQuantity { get; set; }
        [CramField(17)] public decimal? PriorMonthMaterialAndRentalQuantity { get; set; }
        [CramField(18)] public decimal? JTDMaterialAndRentalQuantity { get; set; }
        [CramField(19)] public decimal? MTDMaterialAndRentalCost { get; set; }
        [CramField(20)] public decimal? PriorMonthMaterialAndRentalCost { get; set; }
        [CramField(21)] public decimal? JTDMaterialAndRentalCost { get; set; }
        /// <summary>
        /// Special order quantity uses positions 22 to 24, special order amount 25 to 27 and amount
        /// billed 28 to 30, each in the same month-to-date, prior-month, job-to-date order.
        /// </summary>
        [CramField(22)] public decimal? MTDSpecialOrderQuantity { get; set; }
        [CramField(23)] public decimal? PriorMonthSpecialOrderQuantity { get; set; }
        [CramField(24)] public decimal? JTDSpecialOrderQuantity { get; set; }
        [CramField(25)] public decimal? MTDSpecialOrderAmount { get; set; }
        [CramField(26)] public decimal? PriorMonthSpecialOrderAmount { get; set; }
        [CramField(27)] public decimal? JTDSpecialOrderAmount { get; set; }
        [CramField(28)] public decimal? MTDAmountBilled { get; set; }
        [CramField(29)] public decimal? PriorMonthAmountBilled { get; set; }
        [CramField(30)] public decimal? JTDAmountBilled { get; set; }
        /// <summary>
        /// Estimates hold one value per category with no month split, and estimated hours 1 to 3
        /// match the three hour sets above.
        /// </summary>
        [CramField(31)] public decimal? EstLaborHours1 { get; set; }
        [CramField(32)] public decimal? EstLaborHours2 { get; set; }
        [CramField(33)] public decimal? EstLaborHours3 { get; set; }
        [CramField(34)] public decimal? EstLaborCost { get; set; }
        [CramField(35)] public decimal? EstSubContract { get; set; }
        [CramField(36)] public decimal? EstMaterialQuantity { get; set; }
        [CramField(37)] public decimal? EstMaterialCost { get; set; }
        [CramField(38)] public decimal? EstDirectQuantity { get; set; }
        [CramField(39)] public decimal? EstDirectAmount { get; set; }
    }
}
