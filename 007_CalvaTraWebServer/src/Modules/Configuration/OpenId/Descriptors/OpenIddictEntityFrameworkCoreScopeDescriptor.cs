/*
 * Maps the OpenIddict scope entity to the GraphQL type OpenIdScope and hides its concurrency
 * token, descriptions, display names, properties and resources.
 */
using HotChocolate.Types;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId.Descriptors
{
    public class OpenIddictEntityFrameworkCoreScopeDescriptor : ObjectType<
        OpenIddictEntityFrameworkCoreScope>
    {
        protected override void Configure(
            IObjectTypeDescriptor<OpenIddictEntityFrameworkCoreScope> descriptor)
        {
            descriptor.Name("OpenIdScope");
            descriptor.Field(s => s.ConcurrencyToken).Ignore(true);
            // Name is declared non-null because OpenIdScopeExtensions.Id returns it as the scope's
            // id. That field therefore relies on every stored scope having a name.
            descriptor.Field(s => s.Name).Type<NonNullType<StringType>>();
            descriptor.Field(s => s.ConcurrencyToken).Ignore(true);
            descriptor.Field(s => s.Descriptions).Ignore(true);
            descriptor.Field(s => s.Properties).Ignore(true);
            descriptor.Field(s => s.Resources).Ignore(true);
            descriptor.Field(s => s.DisplayName).Ignore(true);
            descriptor.Field(s => s.DisplayNames).Ignore(true);
        }
    }
}
