/*
 * Validation service for print channels, built on the shared ValidatorServiceBase. The injected
 * validators, validator repository and authorization service go to the base. This class only maps
 * a PrintChannel into PrintChannelValidate before validating, and it describes the entity for
 * validator configuration through EntityDescriptor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.PrintChannels.Validation.Mappers;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Inventory.ItemScans.Validation.Validators;
using CalvaTra.DataModels.Reports;
using IValidator = CalvaTra.API.Validation.IValidator;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Validation
{
    public class PrintChannelValidationService : ValidatorServiceBase<PrintChannel, PrintChannelValidate, PrintChannelValidationContext>, IPrintChannelValidationService
    {
        /// <summary>
        /// Builds a new descriptor on each access. It names the entity "PrintChannel", gives its
        /// validate and context types, and lists RequiredField and UserDefinedValidator as its
        /// validator types.
        /// </summary>
        public static IEntityDescriptor EntityDescriptor => new EntityDescriptor("PrintChannel",
            typeof(PrintChannelValidate),
            typeof(PrintChannelValidationContext),
            null,
            new List<System.Type>(){
                typeof(RequiredField),
                typeof(UserDefinedValidator)
            });

        private readonly PrintChannelValidateMapper mapper;
        
        
        public PrintChannelValidationService(IEnumerable<IValidator<PrintChannelValidate, PrintChannelValidationContext>> validators, IValidatorRepository repo, IValidatorAuthorizationService authorizationService, PrintChannelValidateMapper mapper) : base(validators, repo, authorizationService)
        {
            this.mapper = mapper;
        }
        
        public override Task<ValidationResultList> Validate(PrintChannel data, PrintChannelValidationContext context)
        {
            // The argument is a PrintChannelValidate, so this resolves to the other Validate
            // overload instead of calling this override again.
            return this.Validate(this.mapper.Map(data), context);
        }
    }
}
