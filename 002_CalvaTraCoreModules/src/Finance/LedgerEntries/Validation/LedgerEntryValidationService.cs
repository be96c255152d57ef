/*
 * Validates ledger entries. Each entry is first mapped into its validate model, and then
 * validators registered for that model run through the shared ValidatorServiceBase.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Models;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Mappers;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation;

public class LedgerEntryValidationService : ValidatorServiceBase<LedgerEntry, LedgerEntryValidate, LedgerEntryValidationContext>
{
    private readonly LedgerEntryValidateMapper mapper;

    /// <summary>
    /// The entity descriptor names the entity "LedgerEntry" and lists its validate and context
    /// types. UserDefinedValidator is the only validator type listed here. The `new static` hides
    /// the base member, and a new instance is built on each read.
    /// </summary>
    public new static IEntityDescriptor EntityDescriptor =>
        new EntityDescriptor("LedgerEntry",
            typeof(LedgerEntryValidate), typeof(LedgerEntryValidationContext),
            null, new List<Type>
            {
                typeof(UserDefinedValidator)
            });

    /// <summary>
    /// The mapper is kept for the override below. Everything else goes to the base.
    /// </summary>
    public LedgerEntryValidationService(IEnumerable<IValidator<LedgerEntryValidate, LedgerEntryValidationContext>> validators,
        IValidatorRepository repo, IValidatorAuthorizationService authorizationService, LedgerEntryValidateMapper mapper) : base(validators, repo, authorizationService)
    {
        this.mapper = mapper;
    }

    /// <summary>
    /// This converts the entry with the mapper and then calls the base overload that takes a
    /// LedgerEntryValidate, so validators never see the raw LedgerEntry.
    /// </summary>
    public override Task<ValidationResultList> Validate(LedgerEntry data, LedgerEntryValidationContext context)
    {
        return Validate(mapper.Map(data), context);
    }
}
