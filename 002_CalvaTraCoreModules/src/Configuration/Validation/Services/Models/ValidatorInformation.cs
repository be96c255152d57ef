/*
 * Combines a validator's built-in descriptor with its optional stored entity into one configurable
 * view. When an entity is present, its id, description and disabled state override the
 * descriptor's values, but the descriptor's field wins over the entity's. ConfigFields turns the
 * descriptor's configuration type into editable fields, taking values from the entity's JSON
 * configuration or from a fresh default instance. ValidatorInformationInput carries the same
 * settings back in as plain values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.DataModels.Validation;
using Humanizer;
using Newtonsoft.Json;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

public class ValidatorInformation
{
    public readonly ValidatorDetails ValidatorDetails;
    public readonly DataModels.Validation.Validator? ValidatorEntity;
    public readonly IEntityDescriptor EntityDescriptor;

    public ValidatorInformation(ValidatorDetails validatorDetails, IEntityDescriptor entity)
    {
        ValidatorDetails = validatorDetails;
        EntityDescriptor = entity;
    }
    
    public ValidatorInformation(ValidatorDetails validatorDetails, IEntityDescriptor entity, DataModels.Validation.Validator? validatorEntity)
    {
        ValidatorDetails   = validatorDetails;
        EntityDescriptor   = entity;
        ValidatorEntity = validatorEntity;
    }

    public string Id => ValidatorEntity?.Id.ToString() ?? ValidatorDetails.Descriptor.Id;
    public string Description => ValidatorEntity?.Description ?? ValidatorDetails.Descriptor.Description;
    
    /// <summary>
    /// Without a stored entity, a validator is disabled exactly when its descriptor is not enabled
    /// by default.
    /// </summary>
    public bool Disabled => ValidatorEntity?.Disabled ?? !ValidatorDetails.Descriptor.DefaultEnabled;
    public bool CanDisable => ValidatorDetails.Descriptor.CanDisable;
    public string? Explanation => ValidatorDetails.Descriptor.Explanation;
    
    public string? Field => ValidatorDetails.Descriptor.Field ?? ValidatorEntity?.Field;
    public bool IsUserDefinedType => EntityDescriptor.UserDefinedValidatorTypes?.Contains(ValidatorDetails.Validator) ?? false;
    /// <summary>
    /// A validator is field-configurable only when its descriptor fixes no field.
    /// </summary>
    public bool IsFieldConfigurable => ValidatorDetails.Descriptor.Field == null;
    
    public IEnumerable<ValidationConfigField>? ConfigFields()
    {
        if (ValidatorDetails.Descriptor.ConfigurationType == null) { return null; }

        // With no stored configuration, values come from a new instance of the configuration type,
        // so that type's property defaults are shown.
        object? configData = ValidatorEntity?.Configuration == null ? Activator.CreateInstance(ValidatorDetails.Descriptor.ConfigurationType) :
                    JsonConvert.DeserializeObject(ValidatorEntity.Configuration, ValidatorDetails.Descriptor.ConfigurationType);

        return ValidatorDetails.Descriptor.ConfigurationType.GetProperties().Select(f =>
        {
            // Nullable types are unwrapped, so an int? property is reported as Int32.
            Type fieldType = f.PropertyType.IsGenericType && f.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) ? Nullable.GetUnderlyingType(f.PropertyType)! : f.PropertyType;
            return new ValidationConfigField
            {
                Id    = f.Name,
                Label = f.Name.Humanize().Titleize(),
                Type  = fieldType.IsEnum ? "String" : fieldType.Name == "String" ? "Text" : fieldType.Name,
                Value = configData == null ? null : ValidatorDetails.Descriptor.ConfigurationType.GetProperty(f.Name)?.GetValue(configData)?.ToString()
            };
        });
    }

}

public class ValidatorInformationInput
{
    public string? Id { get; set; }
    public string ValidatorId { get; set; } = string.Empty;
    public string? Entity { get; set; }
    public string? Field { get; set; }
    public string Description { get; set; } = string.Empty;
    public bool Disabled { get; set; } = false;
    public string? Config { get; set; }
}
