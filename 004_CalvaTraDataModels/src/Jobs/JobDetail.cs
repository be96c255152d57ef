/*
 * Describes one job line: an Item and a JobClass reference, quantity or hours, labour cost and
 * amount, run and in/out dates, and feed figures such as pounds, tons, medications and additives,
 * at CramField positions 100 to 119.
 */
using JalvaZo.Attributes;
using System;

namespace CalvaTra.DataModels.Jobs
{
    public class JobDetail
    {
        /// <summary>
        /// Id and LineNum carry no CramField, so they are not among the numbered positions.
        /// </summary>
        public string Id { get; set; }
        public long LineNum { get; set; }
        [CramField(100, ForeignTable = typeof(Items.Item))] public string ItemId { get; set; }
        [CramField(101)] public decimal DaysNeedToSchedule { get; set; }
        [CramField(102)] public decimal QuantityOrHours { get; set; }
        [CramField(103)] public decimal LaborCost { get; set; }
        [CramField(104)] public decimal LaborAmount { get; set; }
        [CramField(105, ForeignTable = typeof(JobClass))] public string JobClassId { get; set; }
        [CramField(106)] public string Run { get; set; }
        [CramField(107)] public DateTime? InDate { get; set; }
        [CramField(108)] public DateTime? OutDate { get; set; }
        [CramField(109)] public string Spare2 { get; set; }
        /// <summary>
        /// ProjectedDays, RequiredLbs, DeliveredLbs and RemainingTons are int, so they hold whole
        /// numbers only. DaysNeedToSchedule and the money fields are decimal.
        /// </summary>
        [CramField(110)] public int ProjectedDays { get; set; }
        [CramField(111)] public int RequiredLbs { get; set; }
        [CramField(112)] public int DeliveredLbs { get; set; }
        [CramField(113)] public int RemainingTons { get; set; }
        [CramField(114)] public string Medications { get; set; }
        [CramField(115)] public string Additives { get; set; }
        [CramField(116)] public string Spare3 { get; set; }
        [CramField(117)] public string Spare4 { get; set; }
        [CramField(118)] public decimal DeliveredDollars { get; set; }
        [CramField(119)] public decimal Spare5 { get; set; }
    }
}
