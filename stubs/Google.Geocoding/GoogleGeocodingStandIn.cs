// Stand-in for the Google Maps Geocoding API (maps.googleapis.com/maps/api/geocode/json): reads the
// address of the request into its parts and answers one result in Google's JSON, with a position
// that is the same for the same address. A request without an API key is denied, as Google does.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace StandIns
{
    public class GoogleGeocodingStandIn
    {
        public void Map(IEndpointRouteBuilder endpoints)
        {
            endpoints.MapGet("/maps/api/geocode/json", (string? address, string? key) =>
            {
                if (string.IsNullOrEmpty(key))
                    return Results.Json(new { error_message = "You must use an API key to authenticate each request to Google Maps Platform APIs.", results = Array.Empty<object>(), status = "REQUEST_DENIED" });
                if (string.IsNullOrWhiteSpace(address))
                    return Results.Json(new { error_message = "Invalid request. Missing the 'address', 'components', 'latlng' or 'place_id' parameter.", results = Array.Empty<object>(), status = "INVALID_REQUEST" });

                var parsed = AddressText.Parse(address);
                var components = new List<object>();
                // short_name repeats long_name here, whereas Google gives abbreviations such as a
                // state's two-letter code; empty parts are left out.
                void Add(string value, params string[] types)
                {
                    if (!string.IsNullOrEmpty(value))
                        components.Add(new { long_name = value, short_name = value, types });
                }
                Add(parsed.HouseNumber, "street_number");
                Add(parsed.Street, "route");
                Add(parsed.City, "locality", "political");
                Add(parsed.State, "administrative_area_level_1", "political");
                Add("US", "country", "political");
                Add(parsed.PostalCode, "postal_code");

                // Any address, even a nonsense one, gets one OK result; Google answers
                // ZERO_RESULTS for an address it cannot find.
                return Results.Json(new
                {
                    results = new[]
                    {
                        new
                        {
                            address_components = components,
                            formatted_address = parsed.Label + ", USA",
                            geometry = new { location = new { lat = parsed.Latitude, lng = parsed.Longitude }, location_type = "ROOFTOP" },
                            place_id = "ChIJ" + parsed.Key,
                            types = new[] { parsed.HouseNumber == "" ? "route" : "street_address" }
                        }
                    },
                    status = "OK"
                });
            });
        }
    }
}
