/*
 * Validates a customer by first converting it with the injected mapper into its CustomerValidate
 * form, then passing that form and the context to the base class's CustomerValidate overload of
 * Validate, which works with the validators, validator repository and authorization service handed
 * to the base constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.Core.Modules.Contacts.Customers.Validation.Mappers;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Customers.Validation
{
    /// <summary>
    /// Runs the customer validators against the mapped CustomerValidate form of a customer.
    /// </summary>
    public class CustomerValidationService : ValidatorServiceBase<Customer, CustomerValidate, CustomerValidationContext>
    {
        private readonly CustomerValidationMapper mapper;

        /// <summary>
        /// Registers the customer entity with its "Locations" grouping left out of the fields.
        /// </summary>
        public static IEntityDescriptor EntityDescriptor => new EntityDescriptor(
            "Customer",
            typeof(CustomerValidate),
            typeof(CustomerValidationContext),
            new List<string> { nameof(Customer.Locations) });

        public CustomerValidationService(IEnumerable<IValidator<CustomerValidate, CustomerValidationContext>> validators,
            IValidatorRepository repo, IValidatorAuthorizationService authorizationService,
            CustomerValidationMapper mapper) : base(validators, repo, authorizationService)
        {
            this.mapper = mapper;
        }

        /// <summary>
        /// Callers pass the stored Customer, but the validators see only the mapped copy, so any
        /// Customer field the mapper leaves out reaches them with its default value.
        /// </summary>
        public override Task<ValidationResultList> Validate(Customer customer, CustomerValidationContext context)
        {
            return Validate(mapper.Map(customer), context);
        }
    }
}
