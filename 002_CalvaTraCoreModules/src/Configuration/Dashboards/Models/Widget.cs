namespace CalvaTra.Core.Modules.Configuration.Dashboards.Models
{
    /// <summary>
    /// A widget placed on a dashboard; Settings holds the widget's own JSON settings.
    /// </summary>
    public class Widget
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Settings { get; set; }
        public Layout Layout { get; set; }
    }
}
