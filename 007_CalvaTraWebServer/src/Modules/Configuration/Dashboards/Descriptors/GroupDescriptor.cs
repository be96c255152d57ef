using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Descriptors
{
    /// <summary>
    /// Maps the Group model to the GraphQL output type DashboardGroup, which
    /// DashboardGroupExtension extends with per-user fields.
    /// </summary>
    public class GroupDescriptor : ObjectType<Group>
    {
        protected override void Configure(IObjectTypeDescriptor<Group> descriptor)
        {
            descriptor.Name("DashboardGroup");
        }
    }
}
