/*
 * Registers the search services for dependency injection: the refresher, configuration and info
 * services as singletons, the clear service as transient, and the catch-up service as a hosted
 * service.
 */
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services;

using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Search;

internal static class ContainerExtension {
	internal static void AddSearchServices(this IServiceCollection services) {
		services.AddSingleton<SearchIndexRefresher>();
		services.AddSingleton<SearchIndexConfigurationService>();
		services.AddSingleton<SearchIndexInfoService>();
		services.AddTransient<SearchIndexClearService>();

		services.AddHostedService<SearchIndexCatchupService>();
	}
}
