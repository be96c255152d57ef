using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Configuration.Database.AppConfiguration;

internal static class ConfigurationExtensions
{
    internal static IConfigurationBuilder AddDbConfiguration(this IConfigurationBuilder builder)
    {
        // Builds the current sources first, so the database source can read settings that were
        // added before it.
        return builder.Add(new DbConfigurationSource(builder.Build()));
    }
}
