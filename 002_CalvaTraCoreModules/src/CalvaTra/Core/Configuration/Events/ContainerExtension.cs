using CalvaTra.Core.Lib;
using libc.eventbus.Types;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Configuration.Events;

internal static class ContainerExtension
{
    /// <summary>
    /// Registers every event handler of the program's assemblies, so a published event reaches
    /// all of them.
    /// </summary>
    internal static IServiceCollection AddEventHandlers(this IServiceCollection services)
    {
        foreach (var type in ReflectionHelpers.GetAssemblies().SelectMany(a => a.GetTypes()).Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
        {
            foreach (var handler in type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEventHandler<>)))
            {
                services.AddScoped(handler, type);
            }
        }
        return services;
    }
}
