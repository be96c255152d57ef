using CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Services;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Configuration.Database.AppConfiguration;

internal static class ConfigurationExtensions
{
    internal static IConfigurationBuilder AddDbConfiguration(this IConfigurationBuilder builder)
    {
        // Builds the current sources first, so the database source can read settings that were
        // added before it.
        var configuration = builder.Build();
        // The application database is brought up to date before its companies are read.
        ApplicationDbMigrationExecutor.EnsureDatabase(configuration);
        return builder.Add(new DbConfigurationSource(configuration));
    }
}
