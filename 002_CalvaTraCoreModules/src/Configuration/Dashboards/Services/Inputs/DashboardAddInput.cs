/*
 * Data for a new dashboard: its id, widget layouts per breakpoint, and the user groups and users
 * who may see it; lists start empty.
 */
using System.Collections.Generic;
using CalvaTra.Core.Modules.Configuration.Dashboards.Models;

namespace CalvaTra.Core.Modules.Configuration.Dashboards.Services.Inputs
{
    public class DashboardAddInput
    {
        public string Id { get; set; }
        public List<Size> Sizes { get; set; } = new List<Size>();
        public List<string> UserGroups { get; set; } = new List<string>();
        public List<string> Users { get; set; } = new List<string>();
    }
}
