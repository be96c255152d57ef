/*
 * Collects the program's own assemblies by a breadth-first walk over references, starting from the
 * prefixed, non-dynamic assemblies already loaded and from the entry assembly, and loading
 * prefixed references that are not loaded yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalvaTra.Core.Lib
{
    public static class ReflectionHelpers
    {
        private const string AssemblyPrefix = "CalvaTra";

        /// <summary>
        /// The program's own assemblies: those already loaded and those they reference, whether
        /// loaded yet or not.
        /// </summary>
        public static IEnumerable<Assembly> GetAssemblies()
        {
            var found = new Dictionary<string, Assembly>();
            var pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies().Where(IsOwn));

            var entry = Assembly.GetEntryAssembly();
            if (entry != null && IsOwn(entry))
                pending.Enqueue(entry);

            while (pending.Count > 0)
            {
                var assembly = pending.Dequeue();
                // A name already found is skipped, so an assembly queued twice, like an entry
                // assembly that is also loaded, is walked only once.
                if (!found.TryAdd(assembly.GetName().Name!, assembly))
                    continue;

                foreach (var reference in assembly.GetReferencedAssemblies())
                {
                    if (reference.Name == null || !reference.Name.StartsWith(AssemblyPrefix) || found.ContainsKey(reference.Name))
                        continue;

                    // References are matched on the name prefix alone; one queued twice before it
                    // is dequeued is dropped by the name check above.
                    pending.Enqueue(Assembly.Load(reference));
                }
            }

            return found.Values;
        }

        private static bool IsOwn(Assembly assembly)
        {
            return !assembly.IsDynamic && (assembly.GetName().Name?.StartsWith(AssemblyPrefix) ?? false);
        }
    }
}
