/*
 * Registers the database-inspection service with dependency injection, one instance per scope, and
 * returns the same collection for chaining.
 */
using CalvaTra.Core.Modules._Debug.Database;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules._Debug;

internal static class ContainerExtension {
    internal static IServiceCollection AddDebugServices(this IServiceCollection collection) {
        collection.AddScoped<DatabaseInfoService>();
        return collection;
    }
}
