/*
 * Stores reference-type properties as JSON text through Newtonsoft.Json, with snake_case names
 * such as FirstName becoming first_name and enums written as snake_case strings; null stays null
 * both ways.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;

namespace CalvaTra.Core.Configuration.Database.ValueConversion;

public static class ValueConversionExtensions
{
    /// <summary>
    /// Add this to your DbContext to make the JSON columns added with
    /// <seealso cref="HasJsonConversion{T}"/>
    /// to be snake cased
    /// </summary>
    public static Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
    {
        ContractResolver = new DefaultContractResolver
        {
            NamingStrategy = new SnakeCaseNamingStrategy()
        },
        Converters = new List<JsonConverter>()
        {
            new StringEnumConverter(new SnakeCaseNamingStrategy(), true)
        }
    };

    /// <summary>
    /// Every mapped property shares the public static settings field, so changing it alters reading
    /// and writing for all of them; integer enum values are also accepted.
    /// </summary>
    public static PropertyBuilder<T?> HasJsonConversion<T>(this PropertyBuilder<T?> propertyBuilder) where T : class?
    {
        propertyBuilder.HasConversion(v => v == null ? null : JsonConvert.SerializeObject(v, JsonSerializerSettings),
            v => v == null ? null : JsonConvert.DeserializeObject<T?>(v, JsonSerializerSettings));
        return propertyBuilder;
    }
}
