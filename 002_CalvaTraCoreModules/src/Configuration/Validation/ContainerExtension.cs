/*
 * Registers the validation services in the dependency injection container, then registers each
 * validator type listed by the validator provider. The entity and validator providers are built
 * here, once, during registration, and the same instances are added as singletons. Each validator
 * type that implements the two-parameter IValidator interface is registered under that interface
 * and also as its own concrete type.
 */
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace CalvaTra.Core.Modules.Configuration.Validation
{
    static class ContainerExtension
    {
        internal static void AddValidationServices(this IServiceCollection services)
        {
            services.AddTransient<IValidatorRepository, ValidatorRepository>();

            var entityProvider = new EntityProvider();
            services.AddSingleton(entityProvider);

            services.AddTransient<ValidationInformationService>();

            var validatorProvider = new ValidatorProvider();
            services.AddSingleton(validatorProvider);

            services.AddTransient<IValidatorAuthorizationService, ValidatorAuthorizationService>();

            foreach (var validatorDetails in validatorProvider.validators)
            {
                // Matching by the generic definition's name finds the closed IValidator<,> the
                // type implements, whatever its type arguments are; types without it return null
                // and are skipped.
                var validatorType = validatorDetails.Validator.GetInterface(typeof(IValidator<,>).Name);

                if (validatorType != null)
                {
                    // The configuration area is registered twice per start; each validator runs once.
                    services.TryAddEnumerable(ServiceDescriptor.Transient(validatorType, validatorDetails.Validator));
                    // The concrete registration lets a validator be resolved by its own type as
                    // well as through the interface.
                    services.AddTransient(validatorDetails.Validator);
                }
            }
        }
    }
}
