using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Configuration.Integrations.Services;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using StandIns;

namespace CalvaTra.Tests.Integrations;

/// <summary>
/// What the integration tests share: a scope bound to the test company, an integration enabled for
/// it through the integration management service, and outside servers served by their stand-ins.
/// </summary>
internal static class IntegrationsHelpers
{
    public static AsyncServiceScope CompanyScope(this AppFixture app, string companyId)
    {
        var scope = app.Services.CreateAsyncScope();
        scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(companyId);
        return scope;
    }

    /// <summary>
    /// Enables the integration with the given configuration; disposing the result disables it again.
    /// </summary>
    public static async Task<IAsyncDisposable> EnableIntegrationAsync(this AppFixture app, string companyId, string featureId, string integrationId, object configuration)
    {
        await using (var scope = app.CompanyScope(companyId))
        {
            var integrations = scope.ServiceProvider.GetRequiredService<IntegrationsService>();
            await integrations.FeatureToggleIntegrationAsync(featureId, integrationId, true);
            await integrations.UpdateConfigurationAsync(featureId, integrationId, "default", configuration);
        }

        return new Disposable(async () =>
        {
            await using var scope = app.CompanyScope(companyId);
            await scope.ServiceProvider.GetRequiredService<IntegrationsService>().FeatureToggleIntegrationAsync(featureId, integrationId, false);
        });
    }

    /// <summary>
    /// Starts a stand-in and points the program's settings for the given outside hosts at it;
    /// disposing the result restores the settings and stops the stand-in.
    /// </summary>
    public static async Task<(string Url, IAsyncDisposable Server)> StartStandInAsync(this AppFixture app, Action<IEndpointRouteBuilder> map, params string[] hosts)
    {
        var configuration = app.Services.GetRequiredService<IConfiguration>();
        var server = await StandInServer.StartAsync(map);
        var previous = hosts.ToDictionary(h => h, h => configuration[$"Integrations:Servers:{h}"]);
        foreach (var host in hosts)
        {
            configuration[$"Integrations:Servers:{host}"] = server.Url;
        }

        return (server.Url, new Disposable(async () =>
        {
            foreach (var (host, url) in previous)
            {
                configuration[$"Integrations:Servers:{host}"] = url;
            }
            await server.DisposeAsync();
        }));
    }

    private sealed class Disposable(Func<Task> dispose) : IAsyncDisposable
    {
        public async ValueTask DisposeAsync() => await dispose();
    }
}
