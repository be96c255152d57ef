using System;
using Microsoft.AspNetCore.Http;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL
{
    public static class WebStoreHelpers
    {
        /// <summary>
        /// The grant an API client with the "shopping-cart" scope is bound to.
        /// </summary>
        public const string WebStoreIdClaim = "WebStoreId";

        /// <summary>
        /// The web store the caller is bound to, from the caller's "WebStoreId" claim; null for a
        /// caller bound to no store.
        /// </summary>
        public static Guid? GetWebStoreId(IHttpContextAccessor accessor)
        {
            string? value = accessor.HttpContext?.User.FindFirst(WebStoreIdClaim)?.Value;

            return value == null ? null : Guid.Parse(value);
        }
    }
}
