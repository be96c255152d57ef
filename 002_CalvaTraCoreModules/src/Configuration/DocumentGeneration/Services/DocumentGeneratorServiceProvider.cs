/*
 * The constructor scans ReflectionHelpers.GetAssemblies by reflection and fills a map from entity
 * type to DocumentGeneratorServiceInfo. The map is built once per provider, and callers can only
 * enumerate its pairs: there is no lookup and no way to add one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvaTra.API.DocumentGeneration;
using CalvaTra.Core.Lib;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Attributes;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    /// <summary>
    /// The document generation services of the program's assemblies, keyed by the entity type they
    /// load: every class marked with DocumentGeneratorServiceAttribute that derives from
    /// DocumentGeneratorService. The assemblies are scanned once, when the provider is built.
    /// </summary>
    public class DocumentGeneratorServiceProvider : IEnumerable<KeyValuePair<Type, DocumentGeneratorServiceInfo>>
    {
        /// <summary>
        /// Key is the entity type, the first generic argument of DocumentGeneratorService&lt;,&gt;;
        /// one service per entity.
        /// </summary>
        private readonly Dictionary<Type, DocumentGeneratorServiceInfo> services = new Dictionary<Type, DocumentGeneratorServiceInfo>();

        public DocumentGeneratorServiceProvider()
        {
            foreach (var assembly in ReflectionHelpers.GetAssemblies())
            {
                // Only concrete classes count; an abstract class is skipped even when it carries
                // the attribute.
                foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
                {
                    var attribute = type.GetCustomAttribute<DocumentGeneratorServiceAttribute>();
                    if (attribute == null)
                        continue;

                    // Walks up the base-class chain, so a service that derives from
                    // DocumentGeneratorService<,> through intermediate classes is still found; a
                    // marked class without it in its chain is left out.
                    for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                    {
                        if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(DocumentGeneratorService<,>))
                        {
                            var entity = baseType.GetGenericArguments()[0];
                            // Indexer assignment: when two services load the same entity, the one
                            // scanned later replaces the earlier without error, so the order of
                            // assemblies and types decides.
                            services[entity] = new DocumentGeneratorServiceInfo(entity, type, attribute);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs come in the dictionary's enumeration order, which is not the scan order by
        /// contract.
        /// </summary>
        public IEnumerator<KeyValuePair<Type, DocumentGeneratorServiceInfo>> GetEnumerator() => services.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
