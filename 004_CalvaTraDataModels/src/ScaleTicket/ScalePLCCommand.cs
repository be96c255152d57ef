/*
 * Describes one scale PLC command record: its network target (IP, UDPPort, Net, Node, Unit), the
 * scale it serves, and gross, tare and display entries, each followed by a notes field. All
 * sixteen properties are strings on CramField slots 0–15 that start as empty strings rather than
 * null.
 */
using CRAM;

namespace CalvaTra.DataModels.ScaleTicket
{
    [CramTable("")]
    public class ScalePLCCommand
    {
        [CramField(0)]
        public string Id { get; set; } = string.Empty;

        [CramField(1)]
        public string Description { get; set; } = string.Empty;

        [CramField(2)]
        public string IP { get; set; } = string.Empty;

        /// <summary>
        /// Port and address values are kept as text, so callers must parse them before opening a
        /// UDP connection.
        /// </summary>
        [CramField(3)]
        public string UDPPort { get; set; } = string.Empty;

        [CramField(4)]
        public string Net { get; set; } = string.Empty;

        [CramField(5)]
        public string Node { get; set; } = string.Empty;

        [CramField(6)]
        public string Unit { get; set; } = string.Empty;

        [CramField(7)]
        public string Spare0 { get; set; } = string.Empty;

        [CramField(8)]
        public string Spare1 { get; set; } = string.Empty;

        [CramField(9)]
        public string ScaleId { get; set; } = string.Empty;

        [CramField(10)]
        public string Gross { get; set; } = string.Empty;

        [CramField(11)]
        public string GrossNotes { get; set; } = string.Empty;

        [CramField(12)]
        public string Tare { get; set; } = string.Empty;

        [CramField(13)]
        public string TareNotes { get; set; } = string.Empty;

        [CramField(14)]
        public string Display { get; set; } = string.Empty;

        [CramField(15)]
        public string DisplayNotes { get; set; } = string.Empty;
    }
}
