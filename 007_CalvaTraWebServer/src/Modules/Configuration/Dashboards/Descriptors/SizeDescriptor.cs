using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Descriptors
{
    /// <summary>
    /// Maps the Size model to the GraphQL output type DashboardSize; the input side is named
    /// DashboardSizeInput.
    /// </summary>
    public class SizeDescriptor : ObjectType<Size>
    {
        protected override void Configure(IObjectTypeDescriptor<Size> descriptor)
        {
            descriptor.Name("DashboardSize");
        }
    }
}
