/*
 * Validates serial numbers on top of ValidatorServiceBase, which receives the injected validators,
 * the validator repository and the authorization service. It accepts the SerialNumber entity, maps
 * it with SerialNumberValidateMapper and hands the resulting model to the base validation logic.
 */
using CalvaTra.Core.Modules.Configuration.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation.Mappers;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation.Validators;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation;

public class SerialNumberValidationService : ValidatorServiceBase<SerialNumber, SerialNumberValidate, SerialNumberValidationContext>
{
    private readonly SerialNumberValidateMapper mapper;

    /// <summary>
    /// A new descriptor is built on each access. It registers the name "SerialNumber", the validate
    /// model and context types, and two validator types, RequiredField and UserDefinedValidator.
    /// </summary>
    public static IEntityDescriptor EntityDescriptor => new EntityDescriptor(
        "SerialNumber",
        typeof(SerialNumberValidate),
        typeof(SerialNumberValidationContext),
        null,
        new List<Type>
        {
            typeof(RequiredField),
            typeof(UserDefinedValidator)
        });

    public SerialNumberValidationService(IEnumerable<IValidator<SerialNumberValidate, SerialNumberValidationContext>> validators, IValidatorRepository repo, IValidatorAuthorizationService authorizationService, SerialNumberValidateMapper mapper) : base(validators, repo, authorizationService)
    {
        this.mapper = mapper;
    }

    /// <summary>
    /// SerialNumbersService.Validate(SerialNumberResult) reaches the base logic through this
    /// override. The mapped model is passed to the base overload that takes the validate model.
    /// </summary>
    public override Task<ValidationResultList> Validate(SerialNumber data, SerialNumberValidationContext context)
    {
        return this.Validate(mapper.Map(data), context);
    }
}
