/*
 * Maps `LegacyServer` to a GraphQL object type and overrides two fields: `Startup` is exposed as
 * `LegacyServerStartup` and `Directory` as a non-null string.
 */
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Lib;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.LegacyServers.Descriptors
{
    public class LegacyServerDescriptor : ObjectType<LegacyServer>
    {
        protected override void Configure(IObjectTypeDescriptor<LegacyServer> descriptor)
        {
            descriptor.Field(l => l.Startup).Type(typeof(LegacyServerStartup));
            descriptor.Field(l => l.Directory).Type<NonNullType<StringType>>();
        }
    }
}
