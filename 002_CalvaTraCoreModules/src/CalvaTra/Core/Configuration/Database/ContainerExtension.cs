/*
 * Registers the database services. These are the application context and a singleton factory for
 * it, and per scope one company context factory exposed under both factory interfaces, plus a
 * company context made from the scope's session. It also starts the notification listener as a
 * hosted service.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Configuration.Database;

internal static class ContainerExtension
{
    /// <summary>
    /// The application database, and the company database of each request or job.
    /// </summary>
    internal static IServiceCollection AddDatabaseServices(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped(_ => new ApplicationDbContext(configuration));
        // Singleton so that services outside any scope, such as the hosted notification listener,
        // can open application contexts.
        services.AddSingleton<IDbContextFactory<ApplicationDbContext>>(new ApplicationDbContextFactory(configuration));

        services.AddSingleton<CompanyDbConfigurationService>();
        services.AddScoped<CompanyDbContextFactory>();
        // Both interfaces resolve the same scoped factory instance, so they share one session
        // within a scope.
        services.AddScoped<ICompanyDbContextFactory>(s => s.GetRequiredService<CompanyDbContextFactory>());
        services.AddScoped<IDbContextFactory<CompanyDbContext>>(s => s.GetRequiredService<CompanyDbContextFactory>());
        services.AddScoped(s => s.GetRequiredService<ICompanyDbContextFactory>().CreateDbContext());
        services.AddHostedService<PostgresNotifications.PostgresNotificationService>();
        return services;
    }
}

public class ApplicationDbContextFactory : IDbContextFactory<ApplicationDbContext>
{
    private readonly IConfiguration configuration;

    public ApplicationDbContextFactory(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public ApplicationDbContext CreateDbContext() => new ApplicationDbContext(configuration);
}
