/*
 * Reads a validator's descriptor by reflection, first from a public Descriptor property and
 * otherwise from a ValidatorAttribute on its class. When neither is present it throws, and the
 * message says whether a field named Descriptor exists instead of a property. GetField takes the
 * field from the descriptor and, failing that, from the stored validator entity.
 */
using System;
using System.Reflection;
using CalvaTra.API.Validation;
using CalvaTra.DataModels.Validation;

namespace CalvaTra.Core.Modules.Configuration.Validation.Validators
{
    public static class ValidatorExtension
    {
        public static IValidatorDescriptor GetDescriptor(this IValidator validator)
        {
            var type = validator.GetType();
            // The lookup uses the default binding, which covers public instance and static
            // properties.
            var prop = type.GetProperty("Descriptor");

            if (prop == null)
            {
                var attribute = type.GetCustomAttribute<CalvaTra.API.Validation.Attributes.ValidatorAttribute>();
                if (attribute != null) return attribute;

                if (type.GetField("Descriptor") != null)
                {
                    throw new Exception("The descriptor must be a property, not a field in '" + type.Name + "'");
                }

                throw new Exception("The descriptor property is missing from '" + type.Name + "'");
            }

            // A null target reads the property statically; a value that is not an
            // IValidatorDescriptor comes back as null.
            return prop.GetValue(null, null) as IValidatorDescriptor;
        }

        public static string GetField(this IValidator validator, Validator validatorEntity = null)
        {
            var validatorDescriptor = GetDescriptor(validator);

            // A field fixed by the descriptor takes precedence over the field stored on the
            // validator entity.
            if (validatorDescriptor.Field != null)
                return validatorDescriptor.Field;

            if (validatorEntity?.Field != null)
                return validatorEntity.Field;

            throw new ArgumentException("No field defined for the validator");
        }
    }
}
