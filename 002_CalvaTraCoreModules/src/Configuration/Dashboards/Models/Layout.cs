namespace CalvaTra.Core.Modules.Configuration.Dashboards.Models
{
    /// <summary>
    /// The place of a widget in the dashboard grid, in grid columns and rows.
    /// </summary>
    public class Layout
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
