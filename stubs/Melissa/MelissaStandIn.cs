// Stand-in for Melissa's address check (www.melissa.com/v2/lookups/addresscheck/address/): reads
// the free-form address of the request into its parts and answers its match in Melissa's JSON,
// with a position that is the same for the same address. A request without a key is refused.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace StandIns
{
    public class MelissaStandIn
    {
        public void Map(IEndpointRouteBuilder endpoints)
        {
            endpoints.MapGet("/v2/lookups/addresscheck/address", (string? freeForm, string? id) =>
            {
                if (string.IsNullOrEmpty(id))
                    return Results.Text("Invalid license key.", statusCode: 401);
                if (string.IsNullOrWhiteSpace(freeForm))
                    return Results.Json(Array.Empty<object>());

                var parsed = AddressText.Parse(freeForm);
                return Results.Json(new[]
                {
                    new
                    {
                        MelissaAddressKey = parsed.Key,
                        AddressHouseNumber = parsed.HouseNumber,
                        AddressStreetName = parsed.Street,
                        City = parsed.City,
                        CountyName = (string?)null,
                        State = parsed.State,
                        PostalCode = parsed.PostalCode,
                        CountryCode = "US",
                        Latitude = parsed.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        Longitude = parsed.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    }
                });
            });
        }
    }
}
