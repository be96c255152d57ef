/*
 * Holds one assembly record under table code "A": labour hours in three sets, costs, a sell price,
 * audit fields and a weight, at CramField positions 0 to 14. The CramTable attribute links
 * AssemblyDetail as its line type, and the line fields continue the numbering from 15.
 */
using JalvaZo.Attributes;
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("A", Detail = typeof(AssemblyDetail))]
    public class Assembly
    {
        [CramField(0)] public string Id { get; set; }
        [CramField(1)] public decimal LaborHours1 { get; set; }
        [CramField(2)] public decimal LaborHours2 { get; set; }
        [CramField(3)] public decimal LaborHours3 { get; set; }
        [CramField(4)] public decimal LaborCost { get; set; }
        [CramField(5)] public decimal SubcontractCost { get; set; }
        [CramField(6)] public decimal MaterialQuantity { get; set; }
        [CramField(7)] public decimal MaterialCost { get; set; }
        [CramField(8)] public decimal SellPrice { get; set; }
        [CramField(9)] public string Spare1 { get; set; }
        /// <summary>
        /// Both dates are nullable, so an unset date stays null rather than DateTime.MinValue.
        /// </summary>
        [CramField(10)] public DateTime? DateFirstEntered { get; set; }
        [CramField(11)] public DateTime? DateLastChanged { get; set; }
        [CramField(12)] public string EnteredBy { get; set; }
        [CramField(13)] public string FeedingRate { get; set; }
        [CramField(14)] public decimal Weight { get; set; }
    }
}
