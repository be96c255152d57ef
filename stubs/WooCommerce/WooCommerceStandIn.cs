// Stand-in for a WooCommerce store's REST API (/wp-json/wc/v3/products): products are created,
// listed (by SKU), read and updated as the requests give them, and kept by the stand-in. Every
// request needs the store's consumer key and secret as Basic authentication.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace StandIns
{
    public class WooCommerceStandIn
    {
        private readonly ConcurrentDictionary<long, JsonObject> products = new();
        private long lastId;

        public void Map(IEndpointRouteBuilder endpoints)
        {
            var group = endpoints.MapGroup("/wp-json/wc/v3/products");

            group.MapGet("", (string? sku, HttpRequest request) =>
            {
                if (!Authenticated(request))
                    return Refused();

                // Every matching product comes back in one response, whereas WooCommerce pages the
                // list, ten per page by default.
                return Results.Content(new JsonArray(products.Values
                    .Where(p => sku == null || p["sku"]?.GetValue<string>() == sku)
                    .OrderBy(p => p["id"]!.GetValue<long>())
                    .Select(p => (JsonNode)p.DeepClone()).ToArray()).ToJsonString(), "application/json");
            });

            group.MapPost("", async (HttpRequest request) =>
            {
                if (!Authenticated(request))
                    return Refused();

                // The body is kept as it was posted, apart from the new id, with none of the field
                // checks or defaults that WooCommerce applies.
                var product = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonObject ?? new JsonObject();
                product["id"] = Interlocked.Increment(ref lastId);
                products[product["id"]!.GetValue<long>()] = product;
                return Results.Content(product.ToJsonString(), "application/json", statusCode: 201);
            });

            group.MapGet("/{id:long}", (long id, HttpRequest request) =>
            {
                if (!Authenticated(request))
                    return Refused();

                return products.TryGetValue(id, out var product) ? Results.Content(product.ToJsonString(), "application/json") : NotFound();
            });

            group.MapPut("/{id:long}", async (long id, HttpRequest request) =>
            {
                if (!Authenticated(request))
                    return Refused();
                if (!products.TryGetValue(id, out var product))
                    return NotFound();

                var changes = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonObject ?? new JsonObject();
                lock (product)
                {
                    foreach (var (name, value) in changes.ToList())
                    {
                        if (name != "id")
                            product[name] = value?.DeepClone();
                    }
                    return Results.Content(product.ToJsonString(), "application/json");
                }
            });
        }

        private static bool Authenticated(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Basic "))
                return false;

            var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header["Basic ".Length..])).Split(':', 2);
            // Any non-empty key and secret are accepted, whereas WooCommerce checks them against
            // the store's API keys.
            return credentials.Length == 2 && credentials[0] != "" && credentials[1] != "";
        }

        private static IResult Refused()
        {
            return Results.Json(new { code = "woocommerce_rest_cannot_view", message = "Sorry, you cannot list resources.", data = new { status = 401 } }, statusCode: 401);
        }

        private static IResult NotFound()
        {
            return Results.Json(new { code = "woocommerce_rest_product_invalid_id", message = "Invalid ID.", data = new { status = 404 } }, statusCode: 404);
        }
    }
}
