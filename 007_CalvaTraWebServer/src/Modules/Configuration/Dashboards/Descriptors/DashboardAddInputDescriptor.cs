/*
 * Builds the GraphQL input type for DashboardAddInput and adds schema descriptions to four of its
 * fields. All other fields keep the shapes HotChocolate infers.
 */
using CalvaTra.Core.Modules.Configuration.Dashboards.Models;
using CalvaTra.Core.Modules.Configuration.Dashboards.Services.Inputs;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Dashboards.Descriptors
{
    public class DashboardAddInputDescriptor : InputObjectType<DashboardAddInput>
    {
        protected override void Configure(IInputObjectTypeDescriptor<DashboardAddInput> descriptor)
        {
            descriptor.Field(f => f.Id).Description("If the id isn't specified, a GUID will be generated");
            // These strings only document rules in the schema; nothing in this type enforces the
            // xl breakpoint or generates the id.
            descriptor.Field(i => i.Sizes).Description("The 'xl' breakpoint is required.");
            descriptor.Field(i => i.UserGroups).Description("Ids of the user groups that this dashboard should be available to");
            descriptor.Field(i => i.Users).Description("Ids of the users that this dashboard should be available to");
        }
    }
}
