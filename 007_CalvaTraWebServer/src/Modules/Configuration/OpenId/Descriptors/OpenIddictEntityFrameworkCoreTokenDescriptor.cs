/*
 * Registers the OpenIddict token entity as the GraphQL type OpenIdToken, which
 * OpenIdApplicationExtension.Tokens returns. The schema leaves out the payload, reference id,
 * redemption date, properties and concurrency token, so queries see only the remaining token
 * metadata.
 */
using HotChocolate.Types;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId.Descriptors
{
    public class OpenIddictEntityFrameworkCoreTokenDescriptor
        : ObjectType<OpenIddictEntityFrameworkCoreToken>
    {
        protected override void Configure(
            IObjectTypeDescriptor<OpenIddictEntityFrameworkCoreToken> descriptor)
        {
            descriptor.Name("OpenIdToken");
            descriptor.Field(a => a.ConcurrencyToken).Ignore(true);
            descriptor.Field(t => t.Payload).Ignore(true);
            descriptor.Field(t => t.Properties).Ignore(true);
            descriptor.Field(t => t.RedemptionDate).Ignore(true);
            descriptor.Field(t => t.ReferenceId).Ignore(true);
        }
    }
}
