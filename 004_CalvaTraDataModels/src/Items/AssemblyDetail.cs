/*
 * Describes one assembly line, an Item reference with quantity and remark, at CramField positions
 * 15 to 18, continuing after Assembly's 0 to 14.
 */
using JalvaZo.Attributes;

namespace CalvaTra.DataModels.Items
{
    public class AssemblyDetail
    {
        public string Id { get; set; }
        public long LineNum { get; set; }
        [CramField(15, ForeignTable = typeof(Item))] public string ItemId { get; set; }
        [CramField(16)] public decimal Quantity { get; set; }
        [CramField(17)] public string Remark { get; set; }
        [CramField(18)] public string Spare2 { get; set; }
    }
}
