/*
 * Validation service for single ledger entry detail lines, built on the shared
 * ValidatorServiceBase with the detail validation context.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.Detail;
using CalvaTra.DataModels.Ledgers;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation;

public class LedgerEntryDetailValidationService : ValidatorServiceBase<LedgerEntryDetail, LedgerEntryDetailValidate, LedgerEntryDetailValidationContext>
{
    /// <summary>
    /// Describes the entity to the validation configuration. It gives the entity name
    /// "LedgerEntryDetail", the validate model and context types, and the validator types that can
    /// be configured for it. A new descriptor is built on each read. The `new static` hides the
    /// base member.
    /// </summary>
    public new static IEntityDescriptor EntityDescriptor =>
        new EntityDescriptor("LedgerEntryDetail",
            typeof(LedgerEntryDetailValidate), typeof(LedgerEntryDetailValidationContext),
            null, new List<Type>
            {
                typeof(DetailUserDefinedValidator)
            });

    /// <summary>
    /// Validators come from the container and are passed to the base together with the validator
    /// repository and the authorization service.
    /// </summary>
    public LedgerEntryDetailValidationService(IEnumerable<IValidator<LedgerEntryDetailValidate, LedgerEntryDetailValidationContext>> validators,
        IValidatorRepository repo, IValidatorAuthorizationService authorizationService) : base(validators, repo, authorizationService)
    {
    }

    public override Task<ValidationResultList> Validate(LedgerEntryDetail data, LedgerEntryDetailValidationContext context)
    {
        throw new NotImplementedException();
    }
}
