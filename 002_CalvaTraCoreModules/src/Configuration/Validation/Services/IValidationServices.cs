/*
 * Builds the list of entity descriptors by scanning the assemblies from
 * ReflectionHelpers.GetAssemblies for concrete classes that implement IValidatorService. For each
 * such class it reads a public static EntityDescriptor property and adds the IEntityDescriptor
 * that property returns. If a class lacks the property, or the property returns something else,
 * construction throws, so one misconfigured service stops the whole scan. EntityDescriptor is a
 * read-only holder whose values are fixed by its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvaTra.Core.Lib;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services
{
    public interface IEntityDescriptor
    {
        /// <summary>
        /// A default interface member, so any implementer that does not declare its own Name
        /// reports its Id as its name.
        /// </summary>
        public string Name => Id;
        string Id { get; }
        Type EntityType { get; }
        Type ValidationContextType { get; }
        IList<string> ExcludeProperties { get; }
        IList<Type> UserDefinedValidatorTypes { get; }
    }

    public class EntityDescriptor : IEntityDescriptor
    {
        /// <summary>
        /// Omitted lists are stored as null, not as empty lists.
        /// </summary>
        public EntityDescriptor(string id, Type entityType, Type validationContextType, List<string> excludeProperties = null, List<Type> userDefinedValidatorTypes = null)
        {
            Id = id;
            EntityType = entityType;
            ValidationContextType = validationContextType;
            ExcludeProperties = excludeProperties;
            UserDefinedValidatorTypes = userDefinedValidatorTypes;
        }

        public string Id { get; }
        public Type EntityType { get; }
        public Type ValidationContextType { get; }
        public IList<string> ExcludeProperties { get; }
        public IList<Type> UserDefinedValidatorTypes { get; }
    }


    public class EntityProvider : List<IEntityDescriptor>
    {
        public EntityProvider()
        {
            var validationServiceType = typeof(IValidatorService);
            var assemblies = ReflectionHelpers.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                // Interfaces and abstract classes are filtered out because only concrete service
                // classes are expected to supply a descriptor.
                var validationServiceTypes = assembly.GetTypes().Where(t => t.IsAssignableTo(validationServiceType) && t != null && !t.IsInterface && !t.IsAbstract).ToList();

                foreach (var serviceType in validationServiceTypes)
                {
                    // Without FlattenHierarchy, only a static property declared on the class
                    // itself is found, so each service class must declare its own.
                    var entityDescriptorProp = serviceType.GetProperty("EntityDescriptor", BindingFlags.Public | BindingFlags.Static);

                    if (entityDescriptorProp == null)
                        throw new NotImplementedException("You must implement the static property EntityDescriptor on " + serviceType.Namespace + "." + serviceType.Name + ".");

                    // The null target reads the static value, and the "as" cast yields null for a
                    // value of the wrong type, which reaches the throw below.
                    var entityDescriptor = entityDescriptorProp.GetValue(null, null) as IEntityDescriptor;

                    if (entityDescriptor == null)
                        throw new NotImplementedException("Invalid EntityDescriptor on " + serviceType.Namespace + "." + serviceType.Name + ". It must implement IEntityDescriptor");

                    Add(entityDescriptor);
                }
            }
        }
    }

    public interface IValidatorService
    {
        /// <summary>
        /// This fallback throws whenever it is read.
        /// </summary>
        public static IEntityDescriptor EntityDescriptor => throw new NotImplementedException("You must implement the EntityDescriptor static property");
    }
}
