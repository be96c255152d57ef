/*
 * Registers the previous-version services as scoped and adds the version 16 client with
 * network-only execution. Each time that client's HttpClient is configured, a fresh scope supplies
 * the V16ClientConfigurationService that sets it up.
 */
using CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client;
using CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Services;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion;

internal static class ContainerExtension
{
	internal static IServiceCollection AddPreviousVersionServices(this IServiceCollection services)
	{
		services.AddScoped<PreviousVersionService>();
		services.AddScoped<V16ClientConfigurationService>();
		services.AddV16Client(StrawberryShake.ExecutionStrategy.NetworkOnly)
			.ConfigureHttpClient((serviceProvider, client) =>
			{
				// A scope is created so the scoped configuration service can be resolved inside
				// this callback; it is disposed once ConfigureClient returns.
				using var serviceScope = serviceProvider.CreateScope();
				serviceScope.ServiceProvider.GetRequiredService<V16ClientConfigurationService>().ConfigureClient(client);
			});

		return services;
	}
}
