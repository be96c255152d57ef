// Stand-in for the SolidMapper package, which no package source serves: the mapper contract and
// AddSolidMapper, which registers every IMapper<,> implementation of an assembly.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace SolidMapper
{
    /// <summary>
    /// A mapper implements the directions it offers; the others are not supported.
    /// </summary>
    public interface IMapper<TSource, TTarget>
    {
        TTarget Map(TSource source) => throw new NotSupportedException();

        TSource Map(TTarget source) => throw new NotSupportedException();

        void Map(TTarget source, TSource target) => throw new NotSupportedException();

        void Map(TSource source, TTarget target) => throw new NotSupportedException();
    }

    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers each mapper class of the assembly as itself and as each IMapper it implements.
        /// </summary>
        public static IServiceCollection AddSolidMapper(this IServiceCollection services, Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
            {
                var mapperInterfaces = type.GetInterfaces()
                    .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMapper<,>))
                    .ToList();
                if (mapperInterfaces.Count == 0)
                {
                    continue;
                }

                services.AddTransient(type);
                foreach (var mapperInterface in mapperInterfaces)
                {
                    services.AddTransient(mapperInterface, type);
                }
            }

            return services;
        }
    }
}
