using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Descriptors
{
    /// <summary>
    /// Exposes Size as the input type DashboardSizeInput, so it does not clash with the
    /// DashboardSize output type built on the same model.
    /// </summary>
    public class SizeInputDescriptor : InputObjectType<Size>
    {
        protected override void Configure(IInputObjectTypeDescriptor<Size> descriptor)
        {
            descriptor.Name("DashboardSizeInput");
        }
    }
}
