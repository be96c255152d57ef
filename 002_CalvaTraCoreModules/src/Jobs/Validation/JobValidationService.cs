/*
 * Validates a Job by first copying it into its JobValidate form and then running the validation
 * base class on that copy. The base class is given the registered job validators, a validator
 * repository and an authorization service.
 */
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Modules.Jobs.Validation;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.Core.Modules.Jobs.Validation.Mappers;
using CalvaTra.Core.Modules.Jobs.Validation.Validators;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.Core.Modules.Jobs.Validation;

public class JobValidationService : ValidatorServiceBase<Job, JobValidate, JobValidationContext>
{
    /// <summary>
    /// Describes the Job entity to the validation configuration, naming JobValidate and
    /// JobValidationContext plus the RequiredField and UserDefinedValidator types; a new descriptor
    /// is built on every read.
    /// </summary>
    public static IEntityDescriptor EntityDescriptor =>
            new EntityDescriptor(nameof(Job), typeof(JobValidate), typeof(JobValidationContext), null, new()
            {
                typeof(RequiredField),
                typeof(UserDefinedValidator)
            });

    private readonly JobValidateMapper mapper;

    public JobValidationService(IEnumerable<IValidator<JobValidate, JobValidationContext>> validators, IValidatorRepository repo, IValidatorAuthorizationService authorizationService, JobValidateMapper mapper) : base(validators, repo, authorizationService)
    {
        this.mapper = mapper;
    }


    /// <summary>
    /// Maps the Job and then calls the base overload that takes a JobValidate, so the validators
    /// run against the mapped copy rather than the Job itself.
    /// </summary>
    public override Task<ValidationResultList> Validate(Job data, JobValidationContext context)
    {
        return Validate(mapper.Map(data), context);
    }
}
