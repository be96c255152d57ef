using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Descriptors
{
    /// <summary>
    /// Maps the Widget model to the GraphQL output type DashboardWidget; its input counterpart is
    /// DashboardWidgetInput.
    /// </summary>
    public class WidgetDescriptor : ObjectType<Widget>
    {
        protected override void Configure(IObjectTypeDescriptor<Widget> descriptor)
        {
            descriptor.Name("DashboardWidget");
        }
    }
}
