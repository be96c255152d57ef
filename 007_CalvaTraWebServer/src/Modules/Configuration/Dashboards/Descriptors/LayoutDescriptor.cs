using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Descriptors
{
    /// <summary>
    /// Maps the Layout model to the GraphQL output type DashboardLayout, distinct from its
    /// DashboardLayoutInput input type.
    /// </summary>
    public class LayoutDescriptor : ObjectType<Layout>
    {
        protected override void Configure(IObjectTypeDescriptor<Layout> descriptor)
        {
            descriptor.Name("DashboardLayout");
        }
    }
}
