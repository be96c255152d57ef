// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: the JSON reading helpers the generated result builders call.
using System.Text.Json;

namespace StrawberryShake.Json
{
    public static class JsonElementExtensions
    {
        /// <summary>
        /// The property of an object, or null when it is missing or JSON null.
        /// </summary>
        public static JsonElement? GetPropertyOrNull(this JsonElement obj, string propertyName)
        {
            if (obj.ValueKind == JsonValueKind.Object
                && obj.TryGetProperty(propertyName, out var property)
                && property.ValueKind != JsonValueKind.Null)
            {
                return property;
            }

            return null;
        }

        public static JsonElement? GetPropertyOrNull(this JsonElement? obj, string propertyName)
            => obj.HasValue ? obj.Value.GetPropertyOrNull(propertyName) : null;
    }

    public static class JsonErrorParser
    {
        /// <summary>
        /// Reads the "errors" list of a GraphQL response: each error's message and its
        /// extensions.code.
        /// </summary>
        public static IReadOnlyList<IClientError> ParseErrors(JsonElement errors)
        {
            var result = new List<IClientError>();
            if (errors.ValueKind != JsonValueKind.Array)
            {
                return result;
            }

            foreach (var error in errors.EnumerateArray())
            {
                var message = error.GetPropertyOrNull("message")?.GetString() ?? "Unknown error.";
                var code = error.GetPropertyOrNull("extensions").GetPropertyOrNull("code");
                result.Add(new ClientError(message, code?.ValueKind == JsonValueKind.String ? code.Value.GetString() : code?.GetRawText()));
            }

            return result;
        }
    }
}
