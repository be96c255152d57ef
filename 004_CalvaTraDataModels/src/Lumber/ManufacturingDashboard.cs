/*
 * Defines a manufacturing dashboard header and its per-item detail lines as CramTable records. The
 * header's CramTable names ManufacturingDashboardDetail as its detail. The CramField indices run
 * through both classes as one sequence, with the header using 0 to 19 and the detail using 20 to
 * 29. Detail lines point at an Item by ItemId and carry four integer quantities plus an item
 * description.
 */
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.Lumber
{
    /// <summary>
    /// The table name comes from nameof and reads "ManufacturingDashboard/", so renaming the class
    /// changes it.
    /// </summary>
    [CramTable($"{nameof(ManufacturingDashboard)}/", Detail = typeof(ManufacturingDashboardDetail))]
    public class ManufacturingDashboard
    {
        [CramField(0)]
        public string? Id { get; set; }
        [CramField(1)]
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// Each SpareN property carries its own index N in its name, from Spare2 at index 2 through
        /// Spare19 at index 19.
        /// </summary>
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
        [CramField(10)]
        public string Spare10 { get; set; } = string.Empty;
        [CramField(11)]
        public string Spare11 { get; set; } = string.Empty;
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

    /// <summary>
    /// The detail table name joins the two class names as "ManufacturingDashboard-Item/".
    /// </summary>
    [CramTable($"{nameof(ManufacturingDashboard)}-{nameof(Item)}/")]
    public class ManufacturingDashboardDetail
    {
        /// <summary>
        /// Id and LineNum have no CramField index; the numbered detail fields begin at ItemId with
        /// index 20.
        /// </summary>
        public string? Id { get; set; }
        public int LineNum { get; set; }
        [CramField(20, ForeignTable = typeof(Item))]
        public string ItemId { get; set; } = string.Empty;
        /// <summary>
        /// The quantities are int, so they cannot hold fractions but can hold negative values.
        /// </summary>
        [CramField(21)]
        public int QuantityOnHand { get; set; }
        [CramField(22)]
        public int QuantityGoing { get; set; }
        [CramField(23)]
        public int QuantityInProcess { get; set; }
        [CramField(24)]
        public int QuantityOverUnder { get; set; }
        [CramField(25)]
        public string ItemDescription { get; set; } = string.Empty;
        [CramField(26)]
        public string Spare26 { get; set; } = string.Empty;
        [CramField(27)]
        public string Spare27 { get; set; } = string.Empty;
        [CramField(28)]
        public string Spare28 { get; set; } = string.Empty;
        [CramField(29)]
        public string Spare29 { get; set; } = string.Empty;
    }
}
