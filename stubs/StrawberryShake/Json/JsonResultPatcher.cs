// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: merges the incremental parts of a JSON response into the response they belong to.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StrawberryShake.Json
{
    public class JsonResultPatcher : IResultPatcher<JsonDocument>
    {
        private JsonObject? _json;

        public void SetResponse(Response<JsonDocument> response)
        {
            _json = response.Body is null ? null : JsonNode.Parse(response.Body.RootElement.GetRawText()) as JsonObject;
        }

        /// <summary>
        /// Writes the part's "data" fields at its "path" of the kept response and adds its errors.
        /// </summary>
        public Response<JsonDocument> PatchResponse(Response<JsonDocument> response)
        {
            if (_json is null)
            {
                throw new InvalidOperationException("A patch arrived before the response it belongs to.");
            }

            if (response.Body is not null)
            {
                var part = response.Body.RootElement;
                if (part.TryGetProperty("data", out var data) && data.ValueKind == JsonValueKind.Object)
                {
                    JsonNode target = _json["data"] ?? throw new InvalidOperationException("The response to patch has no data.");
                    if (part.TryGetProperty("path", out var path))
                    {
                        foreach (var segment in path.EnumerateArray())
                        {
                            target = (segment.ValueKind == JsonValueKind.Number ? target[segment.GetInt32()] : target[segment.GetString()!])
                                ?? throw new InvalidOperationException("The patch path does not exist in the response.");
                        }
                    }

                    foreach (var property in data.EnumerateObject())
                    {
                        target[property.Name] = JsonNode.Parse(property.Value.GetRawText());
                    }
                }

                if (part.TryGetProperty("errors", out var errors) && errors.ValueKind == JsonValueKind.Array)
                {
                    if (_json["errors"] is not JsonArray allErrors)
                    {
                        _json["errors"] = allErrors = new JsonArray();
                    }

                    foreach (var error in errors.EnumerateArray())
                    {
                        allErrors.Add(JsonNode.Parse(error.GetRawText()));
                    }
                }
            }

            return new Response<JsonDocument>(
                JsonDocument.Parse(_json.ToJsonString()),
                response.Exception,
                isPatch: true,
                hasNext: response.HasNext);
        }
    }
}
