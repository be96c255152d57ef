/*
 * Holds one line under an Item: an alternate Item reference, three type codes and a spare, at
 * CramField positions 100 to 104, just after Item's 99.
 */
using JalvaZo.Attributes;

namespace CalvaTra.DataModels.Items
{
    public class ItemDetail
    {
        public string Id { get; set; }
        public long LineNum { get; set; }
        [CramField(100, ForeignTable = typeof(Item))] public string AlternateItemId { get; set; }
        [CramField(101)] public string Type0 { get; set; }
        [CramField(102)] public string Type1 { get; set; }
        [CramField(103)] public string Type2 { get; set; }
        [CramField(104)] public string Spare34 { get; set; }
    }
}
