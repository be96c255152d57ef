/*
 * Serves entity fields and validator settings by combining three sources: entity descriptors from
 * EntityProvider, validator types found by ValidatorProvider, and stored Validator records from
 * the repository. Read methods find a descriptor by Id and pair each validator that applies to it
 * with any stored records. Validators with no record get a default entry, unless they are
 * user-defined. Save and toggle create or update a record; save also checks configuration JSON,
 * running the validator's own ValidateConfig when it supports one. An unknown entity or validator
 * yields null (false on delete), while bad input throws ArgumentException.
 */
using CalvaTra.API;
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Repositories;
using CalvaTra.DataModels.Validation;
using Hangfire.Logging;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services
{
    /// <summary>
    /// Provides validation informtion
    /// </summary>
    public class ValidationInformationService
    {
        private readonly ValidatorProvider validatorProvider;
        private readonly EntityProvider entityProvider;
        private readonly IValidatorRepository repository;
        private readonly IHost serviceHost;

        public ValidationInformationService(ValidatorProvider validatorProvider, EntityProvider entityProvider, IValidatorRepository repository, IHost serviceHost)
        {
            this.validatorProvider = validatorProvider;
            this.entityProvider = entityProvider;
            this.repository = repository;
            this.serviceHost = serviceHost;
        }
        
        /// <summary>
        /// Returns null when no descriptor has this Id, otherwise the entity type's public
        /// properties minus the excluded names. The query is lazy and is re-run on each
        /// enumeration.
        /// </summary>
        public IEnumerable<Models.FieldInformation> GetFields(string entityId)
        {

            var entity = entityProvider.FirstOrDefault(t => t.Id == entityId);
            var excludeProperties = entity?.ExcludeProperties ?? new string[0];

            if (entity is null) return null;
            // Nullable types report their underlying name: a DateTime? property gives "DateTime",
            // while a string property gives "String".
            var data = entity.EntityType.GetProperties().Where(p => !excludeProperties.Contains(p.Name))
                .Select(f =>
                    new Models.FieldInformation()
                    {
                        Id = f.Name,
                        Type = f.PropertyType.IsGenericType && f.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>)
                            ? Nullable.GetUnderlyingType(f.PropertyType).Name
                            : f.PropertyType.Name
                    });
                    
            return data;
        }

        /// <summary>
        /// Matches the property name exactly and case-sensitively; null if the entity is unknown or
        /// has no such field.
        /// </summary>
        public Models.FieldInformation GetField(string entityId, string field)
        {
            return GetFields(entityId)?.FirstOrDefault(e => e.Id == field);
        }

        /// <summary>
        /// Produces information about the user defined validators.
        /// </summary>
        public IList<Models.ValidatorInformation> GetUserDefinedValidatorsInformation(IEntityDescriptor entity)
        {
            // Returns null, not an empty list, when the entity declares no user-defined types. Any
            // discovered validator whose type is listed is included, without checking that it
            // matches the entity's type.
            if (entity.UserDefinedValidatorTypes is null) return null;
            var validatorDetails = validatorProvider.validators.Where(v => entity.UserDefinedValidatorTypes.Contains(v.Validator));
            return validatorDetails.Select(d => new Models.ValidatorInformation(d, entity)).ToList();
        }


        public async Task<IList<Models.ValidatorInformation>> GetValidatorsInformationAsync(string entityId)
        {
            var entity = entityProvider.FirstOrDefault(e => e.Id == entityId);
            if (entity == null) return null;

            var information = new List<Models.ValidatorInformation>();
            var details = validatorProvider.GetDetailsForType(entity);


            // Groups stored records by descriptor Id, since one descriptor can have several
            // configured instances. For example, two records for one descriptor become one key
            // holding both.
            var detailConfigs = ((await repository.GetValidatorsForEntityType(entityId))
                .GroupBy(c => c.ValidatorId).ToDictionary(c => c.Key)
                );

            foreach (var detail in details)
            {
                // A user-defined validator appears only through its stored records; a built-in
                // validator with no record still gets one default entry.
                var isUserDefined = entity.UserDefinedValidatorTypes?.Contains(detail.Validator) ?? false;

                if (!detailConfigs.ContainsKey(detail.Descriptor.Id))
                {
                    if (!isUserDefined) { information.Add(new Models.ValidatorInformation(detail, entity)); }
                }
                else
                {
                    // Emits one entry per stored record, each carrying that record's settings.
                    information.AddRange(detailConfigs[detail.Descriptor.Id].Select(config => new Models.ValidatorInformation(detail, entity, config)));
                }
            }

            return information;

        }
        
        public async Task<Models.ValidatorInformation> GetValidatorInformationAsync(string entityId, string validatorId)
        {
            Validator validatorEntity = null;
            // validatorId may be a stored record's Guid or a descriptor Id. A Guid with no stored
            // record, or a non-Guid string, is used as a descriptor Id.
            if (Guid.TryParse(validatorId, out Guid valid)) { validatorEntity = await repository.GetValidatorById(valid); }
            
            var descriptorId = validatorEntity?.ValidatorId ?? validatorId;

            var entity = entityProvider.FirstOrDefault(e => e.Id == entityId);
            if (entity is null) { return null; }

            var details = validatorProvider.GetDetailsForType(entity).FirstOrDefault(d => d.Descriptor.Id == descriptorId);
            if (details is null) { return null; }
            // With a stored record the entry reflects its saved settings; otherwise it holds the
            // descriptor defaults.
            return validatorEntity is null ? new Models.ValidatorInformation(details, entity) : new Models.ValidatorInformation(details, entity, validatorEntity);
        }
        
        public async Task<Models.ValidatorInformation> SaveValidatorInformationAsync(Models.ValidatorInformationInput input)
        {
            Validator validatorEntity = null;
            // A missing, unparsable or unknown Id creates a new record with a fresh Guid. Only
            // then are ValidatorId and Entity taken from the input.
            if (input.Id != null && Guid.TryParse(input.Id, out Guid val)) { validatorEntity = await repository.GetValidatorById(val); }
            if (input.Id is null || validatorEntity is null)
            {
                if (input.ValidatorId is null) { throw new ArgumentException("The 'ValidatorId' field is required when creating a new validator"); }
                if (input.Entity is null) { throw new ArgumentException("The 'Entity' field is required when creating a new validator"); }
                validatorEntity = new Validator()
                {
                    Id = Guid.NewGuid(),
                    ValidatorId = input.ValidatorId,
                    Entity = input.Entity
                };
            }

            
            // For an existing record the entity comes from the record, so input.Entity is not
            // used.
            var entityDef = entityProvider.FirstOrDefault(e => e.Id == validatorEntity.Entity);
            if (entityDef is null) return null;


            var details = validatorProvider.GetDetailsForType(entityDef).FirstOrDefault(d => d.Descriptor.Id == validatorEntity.ValidatorId);
            if (details is null) return null;

            // Disabling is kept only if the descriptor allows it; otherwise the flag is forced to
            // false.
            validatorEntity.Disabled = details.Descriptor.CanDisable && input.Disabled;
            validatorEntity.Description = input.Description;
            // The input field is used only when the descriptor does not fix one; otherwise the
            // stored field is cleared and the descriptor's field applies.
            if (details.Descriptor.Field is null)
            {
                if (input.Field is null) throw new ArgumentException("The 'Field' field is required");
                validatorEntity.Field = input.Field;
            }
            else
            {
                validatorEntity.Field = null;
            }

            // Configuration is cleared when none is given or the descriptor has no configuration
            // type.
            if (input.Config is null || details.Descriptor.ConfigurationType == null)
            {
                validatorEntity.Configuration = null;
            }
            else 
            {
                // Deserializing into the descriptor's type and re-serializing at save stores JSON
                // in that type's shape. With Newtonsoft defaults, unmapped properties are dropped.
                var configData = JsonConvert.DeserializeObject(input.Config, details.Descriptor.ConfigurationType);
                var okInterface = typeof(IConfigurationValidationValidator<,>);
                // ValidateConfig is called only when the validator implements the closed interface
                // for this entity's context type and configuration type.
                if (details.Descriptor.ConfigurationType != null && 
                    details.Validator.IsAssignableTo(okInterface.MakeGenericType(entityDef.ValidationContextType, details.Descriptor.ConfigurationType)))
                {
                    // A validator not registered in the host's container skips the config check
                    // and is still saved.
                    var domain = serviceHost.Services.GetService(details.Validator);
                    if (domain != null)
                    {
                        var property = details.Descriptor.Field ?? validatorEntity.Field;
                        // A fresh context from its parameterless constructor is passed, with the
                        // descriptor's field or else the record's field.
                        var context = Activator.CreateInstance(entityDef.ValidationContextType) as IValidationContext;
                        var result = domain.GetType().GetMethod("ValidateConfig").Invoke(domain, new object[]{configData, context, property}) as IValidationResult;

                        if (result != null && !result.IsValid)
                        {
                            // A failed check throws before saving, so nothing is written.
                            throw new ArgumentException(result.Message);
                        }
                    }
                }

                validatorEntity.Configuration = JsonConvert.SerializeObject(configData);
            }
            await repository.SaveValidator(validatorEntity);
            return new Models.ValidatorInformation(details, entityDef, validatorEntity);
        }

        public async Task<bool> DeleteValidatorInformationAsync(string validatorId)
        {
            // Only stored records have Guid Ids; a descriptor Id gives false because there is
            // nothing to delete.
            if (!Guid.TryParse(validatorId, out Guid valid)) return false;
            var validatorEntity = await repository.GetValidatorById(valid);
            if (validatorEntity is null) return false;
            await repository.DeleteValidator(validatorEntity);
            return true;
        }

        public async Task<Models.ValidatorInformation> ToggleValidator(string entityId, string validatorId, bool disabled)
        {
            var information = await GetValidatorInformationAsync(entityId, validatorId);
            if (information is null) return null;

            // A validator without a record gets one built from its current defaults, so the
            // disabled state persists.
            var validatorEntity = information.ValidatorEntity ?? new Validator()
            {
                Id = Guid.NewGuid(),
                ValidatorId = information.ValidatorDetails.Descriptor.Id,
                Entity = information.EntityDescriptor.Id,
                Description = information.Description,
                Field = information.Field,
            };
            
            // Disabling applies only if the validator can be disabled.
            validatorEntity.Disabled = information.CanDisable && disabled;
            await repository.SaveValidator(validatorEntity);

            // Re-reads by the record's Guid, so the result reflects the saved record.
            return await GetValidatorInformationAsync(validatorEntity.Entity, validatorEntity.Id.ToString());
        }
    }
}
