/*
 * Collects document generators by reflection into a list that only the constructor fills.
 * Enumerating the provider walks that list, so callers get the same DocumentGeneratorDetails
 * instances on each pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvaTra.API.DocumentGeneration;
using CalvaTra.Core.Lib;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.DocumentGenerationAttributes;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    /// <summary>
    /// The document generators of the program's assemblies: every class marked with
    /// DocumentGeneratorAttribute, once for each IDocumentGenerator interface it implements. The
    /// assemblies are scanned once, when the provider is built.
    /// </summary>
    public class DocumentGeneratorProvider : IEnumerable<DocumentGeneratorDetails>
    {
        private readonly List<DocumentGeneratorDetails> generators = new List<DocumentGeneratorDetails>();

        public DocumentGeneratorProvider()
        {
            foreach (var assembly in ReflectionHelpers.GetAssemblies())
            {
                // An attribute on an abstract class or an interface is ignored.
                foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
                {
                    var attribute = type.GetCustomAttribute<DocumentGeneratorAttribute>();
                    if (attribute == null)
                        continue;

                    // A class that implements IDocumentGenerator for two entities yields two
                    // entries that share one attribute: the same generator id under two entity
                    // ids. A marked class with no such interface adds nothing.
                    generators.AddRange(type.GetInterfaces()
                        .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDocumentGenerator<>))
                        .Select(i => new DocumentGeneratorDetails(type, i, attribute)));
                }
            }
        }

        public IEnumerator<DocumentGeneratorDetails> GetEnumerator() => generators.GetEnumerator();

        /// <summary>
        /// Forwards to the generic enumerator, so both walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
