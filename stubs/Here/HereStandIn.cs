// Stand-in for the HERE APIs the program calls: geocoding (discover.search.hereapi.com/v1/geocode),
// the OAuth token endpoint (account.api.here.com/oauth2/token) and the usage report
// (usage.bam.api.here.com/v2/usage/realms/{realm}). Geocoding reads the address of the request into
// its parts and needs an API key; a token is issued for an OAuth 1.0 HMAC-SHA256 signed request;
// the usage report, for an issued token, counts the geocoding requests this stand-in answered in
// the requested period.
using System.Collections.Concurrent;
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace StandIns
{
    public class HereStandIn
    {
        private readonly ConcurrentQueue<DateTime> geocodes = new();
        private readonly ConcurrentDictionary<string, bool> tokens = new();

        public void Map(IEndpointRouteBuilder endpoints)
        {
            // Any non-empty apiKey is accepted, and every query gets exactly one item placed in
            // the United States, whereas HERE checks the key and can answer several items or none.
            endpoints.MapGet("/v1/geocode", (string? q, string? apiKey) =>
            {
                if (string.IsNullOrEmpty(apiKey))
                    return Results.Json(new { error = "Unauthorized", error_description = "No credentials found" }, statusCode: 401);
                if (string.IsNullOrWhiteSpace(q))
                    return Results.Json(new { status = 400, title = "Malformed request", cause = "Missing parameter 'q'" }, statusCode: 400);

                geocodes.Enqueue(DateTime.Now);
                var parsed = AddressText.Parse(q);
                return Results.Json(new
                {
                    items = new[]
                    {
                        new
                        {
                            title = parsed.Label,
                            id = "here:af:streetsection:" + parsed.Key,
                            resultType = parsed.HouseNumber == "" ? "street" : "houseNumber",
                            address = new
                            {
                                label = parsed.Label + ", United States",
                                countryCode = "USA",
                                countryName = "United States",
                                stateCode = parsed.State,
                                city = parsed.City,
                                street = parsed.Street,
                                postalCode = parsed.PostalCode,
                                houseNumber = parsed.HouseNumber
                            },
                            position = new { lat = parsed.Latitude, lng = parsed.Longitude }
                        }
                    }
                });
            });

            endpoints.MapPost("/oauth2/token", async (HttpRequest request) =>
            {
                var header = request.Headers.Authorization.ToString();
                var form = await request.ReadFormAsync();
                // Only the shape of the Authorization header is checked, never the signature
                // itself, so any header with these fields gets a token; HERE verifies the
                // signature against the client secret.
                if (!header.StartsWith("OAuth ") || !header.Contains("oauth_signature_method=\"HMAC-SHA256\"") || !header.Contains("oauth_signature=\""))
                    return Results.Json(new { errorId = Guid.NewGuid().ToString(), httpStatus = 401, errorCode = 401300, message = "Signature mismatch. Authorization signature or client credential is wrong." }, statusCode: 401);
                if (form["grant_type"] != "client_credentials")
                    return Results.Json(new { errorId = Guid.NewGuid().ToString(), httpStatus = 400, errorCode = 400200, message = "Invalid grant_type." }, statusCode: 400);

                var token = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
                tokens[token] = true;
                return Results.Json(new { access_token = token, token_type = "bearer", expires_in = 86399 });
            });

            // The realm is only echoed back; the count covers every geocode this instance has
            // answered since it started, for any key.
            endpoints.MapGet("/v2/usage/realms/{realm}", (string realm, string? startDate, string? endDate, HttpRequest request) =>
            {
                var header = request.Headers.Authorization.ToString();
                if (!header.StartsWith("Bearer ") || !tokens.ContainsKey(header["Bearer ".Length..]))
                    return Results.Json(new { error = "Unauthorized", error_description = "Token Validation Failure - invalid token" }, statusCode: 401);
                if (!DateTime.TryParse(startDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out var start) ||
                    !DateTime.TryParse(endDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out var end))
                    return Results.Json(new { error = "Bad Request", error_description = "startDate and endDate are required" }, statusCode: 400);

                // The dates come to the second, so the period runs to the end of its last second.
                var count = geocodes.Count(d => d >= start && d < end.AddSeconds(1));
                return Results.Json(new
                {
                    total = 1,
                    limit = 100,
                    nextOffset = 0,
                    lastOffset = 0,
                    items = new[]
                    {
                        new
                        {
                            realmId = realm,
                            featureId = "geocoding-search",
                            category = "Location Services",
                            name = "Geocoding & Search",
                            valueDriver = "transactions",
                            usageValue = (float)count,
                            billableValue = (float)count
                        }
                    }
                });
            });
        }
    }
}
