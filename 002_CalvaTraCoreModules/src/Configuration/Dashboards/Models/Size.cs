using System.Collections.Generic;

namespace CalvaTra.Core.Modules.Configuration.Dashboards.Models
{
    /// <summary>
    /// The widgets of a dashboard for one screen-width breakpoint ("xl", "lg", ...).
    /// </summary>
    public class Size
    {
        public string Breakpoint { get; set; }
        public List<Widget> Widgets { get; set; } = new List<Widget>();
    }
}
