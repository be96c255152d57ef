/*
 * Validates item scans. It maps each scan into an ItemScanValidate and runs the validators
 * configured for that model through ValidatorServiceBase.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Inventory.ItemScans.Validation.Mappers;
using CalvaTra.Core.Modules.Inventory.ItemScans.Validation.Validators;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Validation;

public class
    ItemScanValidationService : ValidatorServiceBase<ItemScan, ItemScanValidate, ItemScanValidationContext>,
        IItemScanValidationService
{
    private readonly ItemScanValidateMapper mapper;

    /// <summary>
    /// Describes the entity that we are validating.
    /// </summary>
    public new static IEntityDescriptor EntityDescriptor =>
        new EntityDescriptor("ItemScan", typeof(ItemScanValidate), typeof(ItemScanValidationContext),
            null, new List<Type>
            {
                typeof(RequiredField),
                typeof(UserDefinedValidator)
            });

    public ItemScanValidationService(IEnumerable<IValidator<ItemScanValidate, ItemScanValidationContext>> validators,
        IValidatorRepository repo, IValidatorAuthorizationService authorizationService,
        ItemScanValidateMapper mapper) : base(validators, repo, authorizationService)
    {
        this.mapper = mapper;
    }
    
    /// <summary>
    /// The mapper converts the entity before the base overload runs, so validators only see the
    /// validate model.
    /// </summary>
    public override Task<ValidationResultList> Validate(ItemScan data, ItemScanValidationContext context)
    {
        return Validate(mapper.Map(data), context);
    }
}
