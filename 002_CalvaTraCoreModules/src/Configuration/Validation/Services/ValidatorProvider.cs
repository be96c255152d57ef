/*
 * Scans the assemblies returned by ReflectionHelpers.GetAssemblies once, in the constructor, and
 * records every concrete IValidator class with its descriptor. GetDetailsForType then filters that
 * list to validators built for a given entity and context type.
 */
using CalvaTra.API.Validation;
using CalvaTra.Core.Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services
{
    public class ValidatorProvider
    {
        public readonly List<ValidatorDetails> validators = new List<ValidatorDetails>();

        public ValidatorProvider()
        {
            var validatorType = typeof(IValidator);
            var assemblies = ReflectionHelpers.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var classTypes = assembly.GetTypes().Where(t =>
                                                validatorType.IsAssignableFrom(t) &&
                                                !t.IsInterface &&
                                                !t.IsAbstract
                                            ).ToList();
                foreach (var classType in classTypes)
                {
                    // A public static Descriptor property takes precedence over
                    // ValidatorAttribute. A class with neither makes the constructor throw, so one
                    // such class stops the provider from being built.
                    var prop = classType.GetProperty("Descriptor", BindingFlags.Static | BindingFlags.Public);
                    var attribute = classType.GetCustomAttribute<CalvaTra.API.Validation.Attributes.ValidatorAttribute>();
                    if (prop is null && attribute is null)
                        throw new NotImplementedException(
                            $"You must implement the static property Descriptor on {classType.Namespace}.{classType.Name}.");
                    var descriptor = prop is null ? attribute : prop.GetValue(null) as IValidatorDescriptor;
                    validators.Add(new ValidatorDetails(classType, descriptor));
                }
            }
        }

        public IEnumerable<ValidatorDetails> GetDetailsForType(IEntityDescriptor descriptor)
        {
            // Keeps only classes implementing IValidator closed over exactly this entity type and
            // context type. The filter is lazy and is re-run on each enumeration.
            var validationType = typeof(IValidator<,>).MakeGenericType(new[]{descriptor.EntityType, descriptor.ValidationContextType});
            return validators.Where(i => i.Validator.IsAssignableTo(validationType));

        }
    }
}
