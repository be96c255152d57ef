/*
 * Validates a Name by mapping it to NameValidate with NameValidationMapper, then handing that form
 * and the context to the base validator service. The base service receives the validators, the
 * validator repository and the authorization service at construction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.Core.Modules.Contacts.Names.Validation.Mappers;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Names.Validation
{
    /// <summary>
    /// Runs the name validators against the mapped NameValidate form of a name.
    /// </summary>
    public class NameValidationService : ValidatorServiceBase<Name, NameValidate, NameValidationContext>
    {
        /// <summary>
        /// Injected mapper that produces the NameValidate the validators run against.
        /// </summary>
        private readonly NameValidationMapper mapper;

        /// <summary>
        /// Registers the name entity with its "Locations" grouping left out of the fields.
        /// </summary>
        public static IEntityDescriptor EntityDescriptor => new EntityDescriptor(
            "Name",
            typeof(NameValidate),
            typeof(NameValidationContext),
            new List<string> { nameof(Name.Locations) });

        public NameValidationService(IEnumerable<IValidator<NameValidate, NameValidationContext>> validators,
            IValidatorRepository repo, IValidatorAuthorizationService authorizationService,
            NameValidationMapper mapper) : base(validators, repo, authorizationService)
        {
            this.mapper = mapper;
        }

        public override Task<ValidationResultList> Validate(Name name, NameValidationContext context)
        {
            // Calls the Validate overload that takes a NameValidate, not this method again,
            // because the argument's type differs; the name is mapped anew on each call.
            return Validate(mapper.Map(name), context);
        }
    }
}
