/*
 * Adds an id field and a requiredGrants field to the OpenIdScope GraphQL type. Both are computed
 * from the scope's name.
 */
using System.Collections.Generic;
using HotChocolate;
using HotChocolate.Types;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId.Extensions
{
    [ExtendObjectType(typeof(OpenIddictEntityFrameworkCoreScope))]
    public class OpenIdScopeExtensions
    {
        public string Id([Parent] OpenIddictEntityFrameworkCoreScope scope)
        {
            // The scope descriptor declares Name as non-null, and the null-forgiving operator
            // matches that schema rule.
            return scope.Name!;
        }

        public IEnumerable<string> RequiredGrants(
            [Parent] OpenIddictEntityFrameworkCoreScope scope)
        {
            var tenantScopes = new List<string>();

            // Maps a scope name to the grant keys an application must supply for it. For example,
            // shopping-cart yields WebStoreId, and any other name yields an empty list.
            switch (scope.Name)
            {
                case "shopping-cart":
                    tenantScopes.Add("WebStoreId");
                    break;
            }

            return tenantScopes;
        }
    }
}
