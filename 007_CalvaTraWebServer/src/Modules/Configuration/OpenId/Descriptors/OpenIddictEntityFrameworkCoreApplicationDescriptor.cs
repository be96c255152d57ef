/*
 * Exposes the OpenIddict application entity as the GraphQL type OpenIdApplication and hides its
 * authorizations, raw properties, permissions, client secret and concurrency token. Clients see
 * scopes and grants only through the parsed fields that OpenIdApplicationExtension adds.
 */
using HotChocolate.Types;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId.Descriptors
{
    public class OpenIddictEntityFrameworkCoreApplicationDescriptor
        : ObjectType<OpenIddictEntityFrameworkCoreApplication>
    {
        protected override void Configure(
            IObjectTypeDescriptor<OpenIddictEntityFrameworkCoreApplication> descriptor)
        {
            descriptor.Name("OpenIdApplication");
            descriptor.Field(a => a.Authorizations).Ignore(true);
            descriptor.Field(a => a.Properties).Ignore(true);
            descriptor.Field(a => a.Permissions).Ignore(true);
            descriptor.Field(a => a.ClientSecret).Ignore(true);
            descriptor.Field(a => a.ConcurrencyToken).Ignore(true);
        }
    }
}
