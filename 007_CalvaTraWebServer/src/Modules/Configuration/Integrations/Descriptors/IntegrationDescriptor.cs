/*
 * Shapes the GraphQL object type for Integration: it documents IsDefault and removes FeatureId and
 * ConfigurationKey from the schema, so clients can neither query nor see those two fields.
 */
using CalvaTra.Core.Modules.Configuration.Integrations.Models;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Integrations.Descriptors {
    public class IntegrationDescriptor: ObjectType<Integration> {
        protected override void Configure(IObjectTypeDescriptor<Integration> descriptor)
        {
            descriptor.Field(i => i.IsDefault).Description("This integration will be enabled by default if no others are.");
            descriptor.Field(i => i.FeatureId).Ignore(true);
            descriptor.Field(i => i.ConfigurationKey).Ignore(true);
        }
    }
}
