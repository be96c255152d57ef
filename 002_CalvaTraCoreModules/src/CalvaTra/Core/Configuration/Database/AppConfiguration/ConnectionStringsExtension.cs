using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Configuration.Database.AppConfiguration;

/// <summary>
/// Reads named connection strings from the standard ConnectionStrings section.
/// </summary>
public static class ConnectionStringsExtension
{
    public static string? GetV17ConnectionString(this IConfiguration configuration)
    {
        return configuration.GetConnectionString("v17");
    }

    [Obsolete("You shouldn't be connecting to the V16 database unless you really know what you are doing.")]
    internal static string? GetV16ConnectionString(this IConfiguration configuration)
    {
        var connectionString = configuration.GetConnectionString("v16");
        if (connectionString == null) return null;
        // Adds a ';' only when the string is non-empty and lacks a trailing one; for example
        // "Host=x" becomes "Host=x;Application Name=CalvaTra.Server 17".
        var separator = connectionString.Length == 0 || connectionString.EndsWith(';') ? "" : ";";
        return connectionString + separator + "Application Name=CalvaTra.Server 17";
    }
}
