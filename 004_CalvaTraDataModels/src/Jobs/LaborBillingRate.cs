/*
 * Stores three labour billing rates keyed by Id under table code "@", at positions 1 to 3.
 */
using JalvaZo.Attributes;

namespace CalvaTra.DataModels.Jobs
{
    [CramTable("@")]
    public class LaborBillingRate
    {
        [CramField(0)] public string Id { get; set; }
        [CramField(1)] public decimal Rate1 { get; set; }
        [CramField(2)] public decimal Rate2 { get; set; }
        [CramField(3)] public decimal Rate3 { get; set; }
    }
}
