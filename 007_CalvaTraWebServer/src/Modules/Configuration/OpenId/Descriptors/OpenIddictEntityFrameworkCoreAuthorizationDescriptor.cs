/*
 * Publishes the OpenIddict authorization entity under the GraphQL name OpenIdAuthorization and
 * hides only its concurrency token, so every other property stays a queryable field.
 */
using HotChocolate.Types;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId.Descriptors
{
    public class OpenIddictEntityFrameworkCoreAuthorizationDescriptor : ObjectType<
        OpenIddictEntityFrameworkCoreAuthorization>
    {
        protected override void Configure(
            IObjectTypeDescriptor<OpenIddictEntityFrameworkCoreAuthorization> descriptor)
        {
            descriptor.Name("OpenIdAuthorization");
            descriptor.Field(a => a.ConcurrencyToken).Ignore(true);
        }
    }
}
