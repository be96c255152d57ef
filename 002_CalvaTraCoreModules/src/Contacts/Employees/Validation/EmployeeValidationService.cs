/*
 * Validates employees by converting each Employee into an EmployeeValidate record with the
 * injected mapper. It then hands that record and its context to the shared base validation
 * pipeline, which holds the injected validator set. The static EntityDescriptor gives the entity
 * name "Employee", the validate and context types, a list holding "Locations", and
 * UserDefinedValidator and RequiredField as its validator types.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Contacts.Employees.Validation.Mappers;
using CalvaTra.Core.Modules.Contacts.Employees.Validation.Validators;
using CalvaTra.DataModels.Contacts;


namespace CalvaTra.Core.Modules.Contacts.Employees.Validation
{
    public class EmployeeValidationService : ValidatorServiceBase<Employee, EmployeeValidate, EmployeeValidationContext>
    {
        private readonly EmployeeValidationMapper mapper;

        /// <summary>
        /// Declared new static, so it hides the base member of the same name; each read builds a
        /// fresh descriptor.
        /// </summary>
        public new static IEntityDescriptor EntityDescriptor => new EntityDescriptor(
                                "Employee",
                                typeof(EmployeeValidate),
                                typeof(EmployeeValidationContext), 
                                new() { "Locations" }, 
                                new() { typeof(UserDefinedValidator), typeof(RequiredField) });

        public EmployeeValidationService(IEnumerable<IValidator<EmployeeValidate, EmployeeValidationContext>> validators,
            IValidatorRepository repo, IValidatorAuthorizationService authorizationService, 
            EmployeeValidationMapper mapper) : base(validators, repo, authorizationService)
        {
            this.mapper = mapper;
        }

        public override Task<ValidationResultList> Validate(Employee employee, EmployeeValidationContext context)
        {
            return base.Validate(mapper.Map(employee), context);
        }
    }
}
