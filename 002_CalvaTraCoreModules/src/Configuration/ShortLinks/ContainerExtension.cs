/*
 * Extension method that adds the short-link service to a service collection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.ShortLinks;

internal static class ContainerExtension
{
    internal static void AddShortLinksServices(this IServiceCollection services)
    {
        // Transient lifetime, so each resolution creates a new ShortLinksService.
        services.AddTransient<ShortLinksService>();
    }
}
