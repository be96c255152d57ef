/*
 * Adds GraphQL mutations, each behind the CompanyAdmin policy, that create, update and delete
 * OpenIddict client applications and revoke one application's token. Creation and update both give
 * the application the token-endpoint and client-credentials permissions plus the serialized
 * requested scopes, and both write grant values into the application's properties. Create, update
 * and delete go through OpenIdApplicationService, while revocation works directly on
 * ApplicationDbContext and then reloads the application with its tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Users.OpenIddict;
using CalvaTra.WebServer.Lib.GraphQL;
using CalvaTra.WebServer.Modules.Configuration.OpenId.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using OpenIddict.Abstractions;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId
{
    [ExtendObjectType("Mutation")]
    public class OpenIdMutations
    {
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<OpenIdApplicationAddResult> OpenIdApplicationAdd(
            string companyId,
            string clientId,
            string displayName,
            List<string> scopes,
            List<OpenIdApplicationGrant> grants,
            [Service] OpenIdApplicationService appService,
            CancellationToken cancellationToken)
        {
            // The secret is a new GUID string. It is set on the descriptor and echoed in the
            // result, which is the only response that carries it.
            string secret = Guid.NewGuid().ToString();

            // The permission set starts with the token endpoint and the client-credentials grant,
            // and scope permissions from the helper are appended after them.
            var descriptor = new OpenIddictApplicationDescriptor
            {
                ClientId = clientId,
                ClientSecret = secret,
                DisplayName = displayName,
                Permissions =
                {
                    OpenIddictConstants.Permissions.Endpoints.Token,
                    OpenIddictConstants.Permissions.GrantTypes.ClientCredentials
                }
            };

            foreach (string sc in OpenIdScopeHelpers.SerializeScopes(scopes))
                descriptor.Permissions.Add(sc);

            foreach (OpenIdApplicationGrant grant in grants)
            {
                // Each grant value is wrapped in quotes and parsed, so it is stored as a JSON
                // string under the grant's id. For example, Id WebStoreId with Value 42 is stored
                // as the string "42".
                JsonElement element =
                    JsonDocument.Parse("\"" + grant.Value + "\"").RootElement;
                descriptor.Properties.Add(grant.Id, element);
            }

            // companyId is passed to the service separately from the descriptor. The service
            // returns the stored entity, whose generated Id goes into the result.
            OpenIddictEntityFrameworkCoreApplication newApp =
                await appService.CreateAsync(
                    descriptor,
                    companyId,
                    cancellationToken);

            // Permissions in the result are the full stored list: the two fixed permissions first,
            // then the scope entries.
            return new OpenIdApplicationAddResult
            {
                ClientId = clientId,
                ClientSecret = secret,
                CompanyId = companyId,
                Permissions = descriptor.Permissions.ToList(),
                DisplayName = displayName,
                Id = newApp.Id
            };
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<OpenIddictEntityFrameworkCoreApplication>
            OpenIdApplicationUpdate(
                string id,
                string clientId,
                string displayName,
                IList<string> scopes,
                List<OpenIdApplicationGrant> grants,
                [Service] OpenIdApplicationService appService)
        {
            OpenIddictEntityFrameworkCoreApplication? application = await appService
                .FindByIdAsync(id);

            // An unknown id throws, so the mutation fails instead of returning null.
            if (application == null)
            {
                throw new Exception("Could not find specified application to update.");
            }

            application.ClientId = clientId;
            application.DisplayName = displayName;
            // Permissions are rebuilt from scratch as a JSON array, with the requested scopes
            // first and then the token-endpoint and client-credentials permissions. Any earlier
            // scope missing from the new list is dropped.
            application.Permissions = JsonConvert.SerializeObject(
                OpenIdScopeHelpers.SerializeScopes(scopes).Concat(new[]
                {
                    OpenIddictConstants.Permissions.Endpoints.Token,
                    OpenIddictConstants.Permissions.GrantTypes.ClientCredentials
                })
            );

            // The helper receives the current properties text together with the new grants and
            // returns the text to store.
            application.Properties = OpenIdScopeHelpers.StringifyGrants(
                application.Properties,
                grants
            );

            // Persists the changed client id, display name, permissions and properties, and the
            // same entity instance is then returned.
            await appService.UpdateAsync(application);

            return application;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> OpenIdApplicationDelete(
            string id,
            [Service] OpenIdApplicationService appService)
        {
            OpenIddictEntityFrameworkCoreApplication? application =
                await appService.FindByIdAsync(id);
            // Unlike the update mutation, an unknown id here is reported as a failed Result
            // instead of an exception.
            if (application == null)
            {
                return new Result(false);
            }

            await appService.DeleteAsync(application);
            return Result.Ok();
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async
            Task<OpenIddictEntityFrameworkCoreApplication?>
            OpenIdApplicationTokenRevoke(
                string appId,
                string tokenId,
                [Service] OpenIdApplicationService appService,
                [Service] ApplicationDbContext context)
        {
            // The token must belong to appId. A token id paired with another application's id
            // matches nothing, so nothing is deleted.
            OpenIddictEntityFrameworkCoreToken? webToken =
                await context.Tokens.FirstOrDefaultAsync(t =>
                    t.Id == tokenId && t.Application != null && t.Application.Id == appId);

            if (webToken != null)
            {
                context.Remove(webToken);
                await context.SaveChangesAsync();
            }

            // Reloads the application with Tokens included so the response reflects the removal.
            // The result is null when appId matches no application.
            OpenIddictEntityFrameworkCoreApplication? application = await context
                .Applications.Include(a => a.Tokens)
                .FirstOrDefaultAsync(a => a.Id == appId);

            return application;
        }
    }
}
