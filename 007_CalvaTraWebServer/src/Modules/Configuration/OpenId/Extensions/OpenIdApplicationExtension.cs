/*
 * Adds computed fields to the OpenIdApplication GraphQL type: scopes resolved from the
 * application's stored permissions, grants read from its stored properties, and its tokens.
 * HotChocolate supplies the parent application. Scope and token lookups go through injected data
 * loaders, so a query over many applications can batch its lookups instead of querying once per
 * row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Configuration.Users.OpenIddict;
using CalvaTra.WebServer.Modules.Configuration.OpenId.Dataloaders;
using HotChocolate;
using HotChocolate.Types;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId.Extensions
{
    [ExtendObjectType(typeof(OpenIddictEntityFrameworkCoreApplication))]
    public class OpenIdApplicationExtension
    {
        public async Task<IEnumerable<OpenIddictEntityFrameworkCoreScope>> Scopes(
            [Parent] OpenIddictEntityFrameworkCoreApplication app,
            OpenIdScopeByNameDataLoader scopeLoader)
        {
            // The helper turns the stored permissions text into scope ids. If it finds none,
            // Task.WhenAll gets an empty sequence and the field resolves to an empty array.
            IList<string> scopeIds = OpenIdScopeHelpers.ParseScopes(app.Permissions);

            IEnumerable<Task<OpenIddictEntityFrameworkCoreScope?>> tasks =
                scopeIds.Select(
                    id => Task.Run(
                        async () =>
                        {
                            OpenIddictEntityFrameworkCoreScope? scope =
                                await scopeLoader.LoadAsync(id);
                            return scope;
                        }
                    )
                );

            // Waits for every lookup. Results keep the order of scopeIds, and an id the loader
            // cannot resolve comes back as a null entry.
            OpenIddictEntityFrameworkCoreScope[] scopes = await Task.WhenAll(tasks);

            return scopes;
        }

        public IEnumerable<OpenIdApplicationGrant> Grants(
            [Parent] OpenIddictEntityFrameworkCoreApplication app)
        {
            // Grants come from the application's Properties text through the helper, with no
            // database access.
            return OpenIdScopeHelpers.ParseGrants(app.Properties);
        }

        public Task<OpenIddictEntityFrameworkCoreToken?[]> Tokens(
            [Parent] OpenIddictEntityFrameworkCoreApplication app,
            OpenIdTokenByApplicationIdDataLoader datamapper)
        {
            // The loader is keyed by the application's id, and the returned array may contain null
            // entries.
            return datamapper.LoadAsync(app.Id);
        }
    }
}
