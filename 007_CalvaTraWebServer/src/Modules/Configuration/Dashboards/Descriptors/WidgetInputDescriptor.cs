using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Descriptors
{
    /// <summary>
    /// Exposes Widget as the input type DashboardWidgetInput, keeping it apart from the
    /// DashboardWidget output type built on the same model.
    /// </summary>
    public class WidgetInputDescriptor : InputObjectType<Widget>
    {
        protected override void Configure(IInputObjectTypeDescriptor<Widget> descriptor)
        {
            descriptor.Name("DashboardWidgetInput");
        }
    }
}
