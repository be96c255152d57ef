/*
 * Runs board validation through the shared validator service base, using the injected validators,
 * a validator repository and an authorization service. The entity descriptor names the entity,
 * gives its model and context types, and lists the two validator types users may configure.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.DataModels.Lumber;
using CalvaTra.Lumber.Validation.Mappers;
using CalvaTra.Lumber.Validation.Validators;

namespace CalvaTra.Lumber.Validation;

public class BoardValidationService : ValidatorServiceBase<Board, BoardValidate, BoardValidationContext>
{
    /// <summary>
    /// The expression body builds a new descriptor on every read of this property.
    /// </summary>
    public static IEntityDescriptor EntityDescriptor =>
        new EntityDescriptor("Board", typeof(BoardValidate), typeof(BoardValidationContext), userDefinedValidatorTypes: new List<Type>
        {
            typeof(UserDefinedValidator),
            typeof(RequiredField)
        }
                );

    private readonly BoardValidateMapper mapper;

    public BoardValidationService
        (IEnumerable<IValidator<BoardValidate, BoardValidationContext>> validators,
        IValidatorRepository repo,
        IValidatorAuthorizationService authorizationService,
        BoardValidateMapper mapper
        ) : base(validators, repo, authorizationService)
    {
        this.mapper = mapper;
    }

    /// <summary>
    /// Entry point for a Board: it is mapped to the validation model first, and then the base does
    /// the validation.
    /// </summary>
    public override Task<ValidationResultList> Validate(Board data, BoardValidationContext context)
    {
        var mapped = mapper.Map(data);
        return base.Validate(mapped, context);
    }
}
