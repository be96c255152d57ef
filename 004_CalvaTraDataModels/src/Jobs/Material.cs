/*
 * Holds a material record header under table code "M" that ties a dated slip to a Job and a
 * default JobClass, with total cost and sell amounts. MaterialDetail lines continue its field
 * numbering from 10.
 */
using JalvaZo.Attributes;
using System;

namespace CalvaTra.DataModels.Jobs
{
    [CramTable("M", Detail = typeof(MaterialDetail))]
    public class Material
    {
        /// <summary>
        /// Id is a long here, and MaterialDetail's Id is a long to match.
        /// </summary>
        [CramField(0)] public long Id { get; set; }
        [CramField(1)] public DateTime? Date { get; set; }
        [CramField(2)] public string Slip { get; set; }
        [CramField(3, ForeignTable = typeof(Job))] public string JobId { get; set; }
        [CramField(4)] public decimal TotalCostAmount { get; set; }
        [CramField(5)] public string JobSubcode { get; set; }
        [CramField(6, ForeignTable = typeof(JobClass))] public string DefaultJobClassId { get; set; }
        [CramField(7)] public string BillOrContract { get; set; }
        [CramField(8)] public long ArInvoice { get; set; }
        [CramField(9)] public decimal TotalSellAmount { get; set; }
    }
}
