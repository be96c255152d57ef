/*
 * Newtonsoft.Json model of the Google geocoding reply. Each result carries a place id, address
 * components tagged with type strings, and a geometry location. Properties without JsonProperty
 * attributes rely on Json.NET's case-insensitive name matching, for example "results" and "lat".
 * The lists and arrays start empty, so a reply missing those keys still gives countable,
 * searchable collections.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace CalvaTra.Integrations.AddressLookup.Google
{
    public class GoogleGeocodeResponse
    {
        /// <summary>
        /// Starting with an empty list lets callers check Count without a null test when "results"
        /// is absent.
        /// </summary>
        public List<GoogleResults> Results { get; set; } = new List<GoogleResults>();

        public class GoogleResults
        {
            public GoogleGeometry Geometry { get; set; }

            [JsonProperty("formatted_address")]
            public string FormattedAddress { get; set; }

            [JsonProperty("place_id")]
            public string PlaceId { get; set; }

            [JsonProperty("types")]
            public string[] Types { get; set; } = System.Array.Empty<string>();

            [JsonProperty("address_components")]
            public List<AddressComponent> AddressComponents { get; set; } = new List<AddressComponent>();

            public class AddressComponent
            {
                [JsonProperty("long_name")]
                public string LongName { get; set; }

                [JsonProperty("short_name")]
                public string ShortName { get; set; }

                public string[] Types { get; set; } = System.Array.Empty<string>();
            }

            public class GoogleGeometry
            {
                public GoogleLocation Location { get; set; }

                public class GoogleLocation
                {
                    /// <summary>
                    /// Kept as strings, so the caller must parse them culture-independently.
                    /// </summary>
                    public string Lng { get; set; }

                    public string Lat { get; set; }
                }
            }
        }
    }
}
