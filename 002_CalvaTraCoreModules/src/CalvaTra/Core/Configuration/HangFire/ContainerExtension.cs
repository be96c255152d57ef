namespace CalvaTra.Core.Configuration.HangFire;

using Hangfire;
using Database.AppConfiguration;
using Hangfire.PostgreSql;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

// ReSharper disable once InconsistentNaming
internal static class ContainerExtension
{
    internal static IServiceCollection ConfigureHangfire(this IServiceCollection services, IConfiguration configuration)
    {
        // The activator is created here so every Hangfire job is resolved through company-aware
        // scopes.
        services.AddHangfire((s, config) =>
        {
            config.UsePostgreSqlStorage(configuration.GetV17ConnectionString());
            config.UseActivator(new CompanyScopeActivator(s.GetRequiredService<IServiceScopeFactory>()));
        });
        services.AddHangfireServer(options =>
        {
            // The order of the queues passed in here determines the order in which they are executed, highest priority first
            options.Queues = new[] { "default", "search_index" };
        });

        // Sets the static storage too, so code using JobStorage.Current outside DI reaches the
        // same database.
        JobStorage.Current = new PostgreSqlStorage(configuration.GetV17ConnectionString());

        return services;
    }
}
