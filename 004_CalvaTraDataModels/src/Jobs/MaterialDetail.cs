/*
 * Describes one material line, holding an Item with quantity, price and amount, a GlAccount and a
 * JobClass, plus sell, unit, tax and serial number fields. These sit at CramField positions 10 to
 * 21, right after Material's 0 to 9.
 */
using JalvaZo.Attributes;

namespace CalvaTra.DataModels.Jobs
{
    public class MaterialDetail
    {
        /// <summary>
        /// Id has the same long type as Material's Id, and neither Id nor LineNum carries a
        /// CramField.
        /// </summary>
        public long Id { get; set; }
        public long LineNum { get; set; }
        [CramField(10, ForeignTable = typeof(Items.Item))] public string ItemId { get; set; }
        [CramField(11)] public decimal Quantity { get; set; }
        [CramField(12)] public decimal Price { get; set; }
        [CramField(13)] public decimal Amount { get; set; }
        [CramField(14, ForeignTable = typeof(Accounts.GlAccount))] public long GlAccountId { get; set; }
        [CramField(15, ForeignTable = typeof(JobClass))] public string JobClassId { get; set; }
        [CramField(16)] public string Spare0 { get; set; }
        [CramField(17)] public decimal Sell { get; set; }
        [CramField(18)] public decimal Amount1 { get; set; }
        [CramField(19)] public string Unit { get; set; }
        [CramField(20)] public string Tax { get; set; }
        [CramField(21)] public string SerialNumbers { get; set; }
    }
}
