/*
 * Defines a manufacturing process header and its detail lines, each line naming a customer by
 * CustomerId. The header's indices run from 0 to 9 and the detail continues with 10 to 19, so the
 * two classes share one CramField sequence. The SpareN properties follow the same naming as the
 * dashboard, with N equal to the index.
 */
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.Lumber
{
    /// <summary>
    /// The table name comes from nameof and reads "ManufacturingProcess/"; the detail is linked to
    /// it through Detail.
    /// </summary>
    [CramTable($"{nameof(ManufacturingProcess)}/", Detail = typeof(ManufacturingProcessDetail))]
    public class ManufacturingProcess
    {
        [CramField(0)]
        public string? Id { get; set; }
        [CramField(1)]
        public string Description { get; set; } = string.Empty;
        [CramField(2)]
        public string Spare2 { get; set; } = string.Empty;
        [CramField(3)]
        public string Spare3 { get; set; } = string.Empty;
        [CramField(4)]
        public string Spare4 { get; set; } = string.Empty;
        [CramField(5)]
        public string Spare5 { get; set; } = string.Empty;
        [CramField(6)]
        public string Spare6 { get; set; } = string.Empty;
        [CramField(7)]
        public string Spare7 { get; set; } = string.Empty;
        [CramField(8)]
        public string Spare8 { get; set; } = string.Empty;
        [CramField(9)]
        public string Spare9 { get; set; } = string.Empty;
    }

    /// <summary>
    /// The detail table name is "ManufacturingProcess-Customer/", built from the two class names.
    /// </summary>
    [CramTable($"{nameof(ManufacturingProcess)}-{nameof(Customer)}/")]
    public class ManufacturingProcessDetail
    {
        /// <summary>
        /// Id and LineNum stay outside the numbered fields; UserNum takes index 10 and is stored as
        /// text.
        /// </summary>
        public string? Id { get; set; }
        public int LineNum { get; set; }
        [CramField(10)]
        public string UserNum { get; set; } = string.Empty;
        [CramField(11, ForeignTable = typeof(Customer))]
        public string CustomerId { get; set; } = string.Empty;
        [CramField(12)]
        public string Spare12 { get; set; } = string.Empty;
        [CramField(13)]
        public string Spare13 { get; set; } = string.Empty;
        [CramField(14)]
        public string Spare14 { get; set; } = string.Empty;
        [CramField(15)]
        public string Spare15 { get; set; } = string.Empty;
        [CramField(16)]
        public string Spare16 { get; set; } = string.Empty;
        [CramField(17)]
        public string Spare17 { get; set; } = string.Empty;
        [CramField(18)]
        public string Spare18 { get; set; } = string.Empty;
        [CramField(19)]
        public string Spare19 { get; set; } = string.Empty;
    }
}
