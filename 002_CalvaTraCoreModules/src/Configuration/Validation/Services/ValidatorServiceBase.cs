using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using CalvaTra.DataModels.Validation;
using Newtonsoft.Json;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services
{
  /// <summary>
  /// Base class for validator services validating models of type <typeparamref name="TModel"/> and
  /// using a context of type <typeparamref name="TContext"/>.
  /// </summary>
  /// <typeparam name="TData">The Type of the entities to be validated</typeparam>
  /// <typeparam name="TModel">The Type of the models to be validated</typeparam>
  /// <typeparam name="TContext">The Type of the validation context to be used</typeparam>
  public abstract class ValidatorServiceBase<TData, TModel, TContext> : IValidatorService<TData, TContext>
    where TModel : IValidatableModel
    where TContext : IValidationContext
  {
    private readonly IEnumerable<IValidator<TModel, TContext>> validators;
    private readonly IValidatorRepository repo;
    private readonly IValidatorAuthorizationService authorizationService;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="validators">The available validators</param>
    /// <param name="repo">The validator repository</param>
    /// <param name="authorizationService">The authorization service</param>
    protected ValidatorServiceBase(
      IEnumerable<IValidator<TModel, TContext>> validators,
      IValidatorRepository repo,
      IValidatorAuthorizationService authorizationService)
    {
      this.validators = validators;
      this.repo = repo;
      this.authorizationService = authorizationService;
    }

    /// <inheritdoc />
    public abstract Task<ValidationResultList> Validate(TData data, TContext context);

    /// <inheritdoc />
    public async Task<ValidationResultList> Validate(TModel data, TContext context)
    {
      // Stored configurations are looked up by the name of TData, not TModel, so the entity type
      // name is the key under which configurations are kept.
      var validators = await repo.GetValidatorsForEntityType(typeof(TData).Name);
      var valByDescriptorId = validators.GroupBy(v => v.ValidatorId).ToList();
      var results = new ValidationResultList();

      foreach (var validator in this.validators)
      {
        var descriptor = validator.GetDescriptor();
        // A validator with no stored configuration gets a null group here, which sends it down the
        // default path.
        var existingValidatorConfigs = valByDescriptorId.FirstOrDefault(g => g.Key == descriptor.Id);
        if (existingValidatorConfigs is null)
        {
          // this validator has never been used in this installation.
          // Execute with default config.
          // Don't save a configuration yet.
          // This way, updates that change the default config can be delivered and used
          // without instantly generating a configuration that would need archiving later.
          if (descriptor.DefaultEnabled)
          {
            var someResult = await ExecuteValidator(
              validator,
              data,
              context,
              validator.GetField(null),
              config: null);
            if (someResult != null) results.Add(someResult);
          }
        }
        else if (existingValidatorConfigs != null)
        {
          // One validator may hold several stored configurations, and each enabled one runs
          // separately and can add its own notice.
          foreach (var validatorConfig in existingValidatorConfigs)
          {
            // skip disabled validator configurations
            if (validatorConfig.Disabled) continue;
            var field = validator.GetField(validatorConfig);
            if (descriptor.ConfigurationType is not null)
            {
              // Deserialization errors happen outside ExecuteValidator's try block, so malformed
              // stored JSON propagates out of Validate.
              var configObj = JsonConvert.DeserializeObject(validatorConfig.Configuration, descriptor.ConfigurationType);
              var someResult = await ExecuteValidator(validator, data, context, field, configObj);
              if (someResult != null) results.Add(someResult);
            }
            else
            {
              // Without a declared ConfigurationType the validator runs with a null configuration
              // even when one is stored.
              var someResult = await ExecuteValidator(validator, data, context, field);
              if (someResult != null) results.Add(someResult);
            }
          }
        }
      }

      return results;
    }

    /// <summary>
    /// Runs one validator and turns a ValidationFail into a notice; any other result, including
    /// success, gives null so the caller adds nothing. Exceptions from the validator are captured
    /// as a ValidationException result instead of aborting the whole run.
    /// </summary>
    private async Task<ValidationNotice> ExecuteValidator(
      IValidator<TModel, TContext> validator, TModel data, TContext context, string field,
      object config = null)
    {
      IValidationResult result;
      try
      {
        // The dynamic cast makes the overload of Validate be chosen at runtime from the
        // deserialized configuration's actual type, so validators can take a typed configuration
        // parameter.
        result = await validator.Validate(data, context, field, (dynamic)config);
      }
      catch (Exception e)
      {
        result = new ValidationException(e, validator, field);
      }

      if (result is not ValidationFail fail) return null;

      IEnumerable<ValidationSuggestion> suggestions = Array.Empty<ValidationSuggestion>();
      if (fail.Suggestions is not null)
        suggestions = await Task.WhenAll(fail.Suggestions.Select(async s =>
        {
          // A suggestion without a DismissalPermission is always offered as authorized.
          var authorized = true;
          if (s.DismissalPermission is not null)
          {
            authorized = await authorizationService.IsAuthorized(s.DismissalPermission);
          }

          return new ValidationSuggestion(s.Message, authorized, s.FieldValues);
        }));

      // Warnings are dismissible by default and other failures are not; a DismissalPermission on
      // the failure overrides that default with the current user's authorization in either
      // direction.
      var dismissible = fail is ValidationWarning;
      if (fail.DismissalPermission is not null)
        dismissible = await authorizationService.IsAuthorized(fail.DismissalPermission);
      return new ValidationNotice(field, fail.Message, fail.Level, dismissible, suggestions);
    }

    /// <summary>
    /// Builds the same authorized suggestion list as ExecuteValidator does inline.
    /// </summary>
    private async Task<IEnumerable<ValidationSuggestion>> GetSuggestions(ValidationFail fail)
    {
      var suggestions = Array.Empty<ValidationSuggestion>();
      if (fail.Suggestions is not null)
        suggestions = await Task.WhenAll(fail.Suggestions.Select(async s =>
        {
          var authorized = true;
          if (s.DismissalPermission is not null)
          {
            authorized = await authorizationService.IsAuthorized(s.DismissalPermission);
          }

          return new ValidationSuggestion(s.Message, authorized, s.FieldValues);
        }));

      return suggestions;
    }
  }
}
