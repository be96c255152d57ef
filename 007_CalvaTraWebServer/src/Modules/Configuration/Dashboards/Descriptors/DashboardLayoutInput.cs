/*
 * Exposes Layout as a GraphQL input type named DashboardLayoutInput, separate from the
 * DashboardLayout output type built on the same model.
 */
using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Descriptors
{
    public class DashboardLayoutInput : InputObjectType<Layout>
    {
        protected override void Configure(IInputObjectTypeDescriptor<Layout> descriptor)
        {
            descriptor.Name("DashboardLayoutInput");
        }
    }
}
