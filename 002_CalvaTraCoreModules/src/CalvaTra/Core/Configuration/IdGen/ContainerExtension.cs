using IdGen;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

namespace CalvaTra.Core.Configuration.IdGen;

internal static class ContainerExtension
{
    /// <summary>
    /// One id generator for the whole process, numbered by the setting IdGen:Generator, so the ids
    /// it hands out never repeat. Servers writing to the same database need different numbers.
    /// </summary>
    internal static void AddIdGenerator(this IServiceCollection services)
    {
        services.AddOptions<IdGenConfiguration>().BindConfiguration("IdGen");
        services.TryAddSingleton(provider =>
            new IdGenerator(provider.GetRequiredService<IOptions<IdGenConfiguration>>().Value.Generator));
    }
}
