/*
 * Validates a Vendor by mapping it to the VendorValidate shape and running the injected vendor
 * validators through ValidatorServiceBase, which also receives the validator repository and the
 * authorization service.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Contacts.Vendors.Validation.Mappers;
using CalvaTra.Core.Modules.Contacts.Vendors.Validation.Validators;
using CalvaTra.DataModels.Contacts;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Validation;

public class VendorValidationService : ValidatorServiceBase<Vendor,
    VendorValidate
    , VendorValidationContext>
{
    private readonly VendorValidationMapper mapper;


    /// <summary>
    /// A new descriptor is built on every read. It names the entity "Vendor", its validate and
    /// context types, the Locations member, and two extra validator types.
    /// </summary>
    public static IEntityDescriptor EntityDescriptor =>
        new EntityDescriptor(
            "Vendor",
            typeof(VendorValidate),
            typeof(VendorValidationContext),
            new List<string>
            {
                nameof(Vendor.Locations),
            },
            new List<Type>
            {
                typeof(UserDefinedValidator),
                typeof(RequiredField),
            }
        );

    public VendorValidationService(
        IEnumerable<IValidator<VendorValidate, VendorValidationContext>> validators,
        IValidatorRepository repo,
        IValidatorAuthorizationService authorizationService,
        VendorValidationMapper mapper
    )
        : base(validators, repo, authorizationService)
    {
        this.mapper = mapper;
    }

    /// <summary>
    /// Maps first because the validators consume VendorValidate rather than Vendor; the mapped
    /// object then goes to the overload that takes it.
    /// </summary>
    public override Task<ValidationResultList> Validate(Vendor vendor, VendorValidationContext context)
    {
        return Validate(mapper.Map(vendor), context);
    }
}
