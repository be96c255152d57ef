// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: writes a request as the GraphQL-over-HTTP JSON body (query, operationName, variables,
// extensions), with the variables as the input formatters gave them.
using System.Collections;
using System.Text;
using System.Text.Json;

namespace StrawberryShake.Json
{
    internal static class JsonOperationRequestSerializer
    {
        public static byte[] Serialize(OperationRequest request)
        {
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                WriteRequest(writer, request);
            }

            return stream.ToArray();
        }

        /// <summary>
        /// The same text for the same operation with the same variables.
        /// </summary>
        public static string Key(OperationRequest request)
            => Encoding.UTF8.GetString(Serialize(request));

        public static void WriteRequest(Utf8JsonWriter writer, OperationRequest request)
        {
            // The request's Id is never written in this stub, unlike StrawberryShake's serializer,
            // which adds an id property when the request has one.
            writer.WriteStartObject();
            writer.WriteString("query", request.Document.Body);
            writer.WriteString("operationName", request.Name);
            if (request.Variables.Count > 0)
            {
                writer.WritePropertyName("variables");
                WriteValue(writer, request.Variables);
            }

            if (request.Extensions.Count > 0)
            {
                writer.WritePropertyName("extensions");
                WriteValue(writer, request.Extensions);
            }

            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object? value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    break;
                case string s:
                    writer.WriteStringValue(s);
                    break;
                case bool b:
                    writer.WriteBooleanValue(b);
                    break;
                case byte n:
                    writer.WriteNumberValue(n);
                    break;
                case short n:
                    writer.WriteNumberValue(n);
                    break;
                case int n:
                    writer.WriteNumberValue(n);
                    break;
                case long n:
                    writer.WriteNumberValue(n);
                    break;
                case float n:
                    writer.WriteNumberValue(n);
                    break;
                case double n:
                    writer.WriteNumberValue(n);
                    break;
                case decimal n:
                    writer.WriteNumberValue(n);
                    break;
                case JsonDocument document:
                    document.WriteTo(writer);
                    break;
                case JsonElement element:
                    element.WriteTo(writer);
                    break;
                case IEnumerable<KeyValuePair<string, object?>> fields:
                    writer.WriteStartObject();
                    foreach (var field in fields)
                    {
                        writer.WritePropertyName(field.Key);
                        WriteValue(writer, field.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IEnumerable items:
                    writer.WriteStartArray();
                    foreach (var item in items)
                    {
                        WriteValue(writer, item);
                    }
                    writer.WriteEndArray();
                    break;
                default:
                    throw new NotSupportedException($"A variable value of type {value.GetType()} cannot be written.");
            }
        }
    }
}
