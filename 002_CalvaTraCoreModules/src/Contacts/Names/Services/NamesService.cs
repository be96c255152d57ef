/*
 * Creates, loads, validates and saves contact names, resolving each name's zip code along the way.
 * New builds a name in memory from optional zip data, a generated id and a quote record. Validate
 * checks the name and, for a newly created zip code, attaches that zip's validation as a child.
 * Save then writes the new zip code and the name and may publish an address-change event. Save
 * writes only data that validation left in place, and ValidateAndSave chains the two steps.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Services;
using CalvaTra.Core.Modules.Contacts.Names.Events;
using CalvaTra.Core.Modules.Contacts.Names.Models;
using CalvaTra.Core.Modules.Contacts.Names.Repositories;
using CalvaTra.Core.Modules.Contacts.Names.Validation;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Services;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Names.Services
{
    public class NamesService : INamesService
    {
        private readonly INamesRepository namesRepository;
        private readonly NameValidationService validation;
        private readonly IZipCodesService zipCodesService;
        private readonly CodeGeneratorService codeGenerator;
        private readonly EventBus eventBus;

        public NamesService(INamesRepository namesRepository, NameValidationService validation,
            IZipCodesService zipCodesService, CodeGeneratorService codeGenerator, EventBus eventBus)
        {
            this.namesRepository = namesRepository;
            this.validation = validation;
            this.zipCodesService = zipCodesService;
            this.codeGenerator = codeGenerator;
            this.eventBus = eventBus;
        }
        
        /// <summary>
        /// Returns null when no name exists; otherwise the state is Deleted if DateDeleted is set,
        /// else Found, and a zip result is attached only when the zip code was loaded.
        /// </summary>
        public async Task<NameResult> GetById(string id)
        {
            var name = await namesRepository.GetById(id);
            
            if (name is null)
            {
                return null;
            }

            return new NameResult
            {
                State = name.DateDeleted is not null ? EntityState.Deleted : EntityState.Found,
                Data = name,
                ZipCodeResult = name.ZipCode is not null ? new ZipCodeResult
                {
                    State = EntityState.Found,
                    Data = name.ZipCode
                } : null
            };
        }
        
        public async Task<NameResult> New(Name name, string quoteRecordId = "\"")
        {
            // An empty quote record id means the default one.
            if (string.IsNullOrEmpty(quoteRecordId)) quoteRecordId = "\"";
            // Ids that do not start with a double-quote character are rejected before any lookup.
            if (!quoteRecordId.StartsWith("\""))
            {
                throw new ArgumentException($"Invalid quote record '{quoteRecordId}'");
            }
            
            // The id on an attached ZipCode object takes precedence over ZipCodeId.
            var zipCodeId = name.ZipCode?.Id ?? name.ZipCodeId;
            ZipCodeResult zipResult = null;

            if (!string.IsNullOrWhiteSpace(zipCodeId))
            {
                // If the zip code does not exist and no ZipCode object was given, zipResult stays
                // null and the name keeps its unresolved ZipCodeId.
                zipResult = await zipCodesService.GetById(zipCodeId);

                if (zipResult == null)
                {
                    // We have a zip that doesn't exist. We should create a new one with the given ID
                    if (!(name.ZipCode is null))
                    {
                        zipResult = await zipCodesService.New(name.ZipCode);
                    }
                }
                else
                {
                    // An existing zip code replaces whatever ZipCode object the caller attached.
                    name.ZipCode = zipResult.Data;
                }
            }

            if (name.Id.IsNullOrWhitespace())
            {
                // An id is generated only when none was supplied, after the zip code has been
                // resolved onto the name.
                name.Id = codeGenerator.GetCode(name);
            }

            var quoteRecord = await namesRepository.GetById(quoteRecordId);

            // A missing default record is tolerated, but a missing custom one throws; for example,
            // an unknown "\"X" throws, while an unknown "\"" skips mapping.
            if (quoteRecord is null && quoteRecordId != "\"")
            {
                throw new ArgumentException($"Invalid quote record '{quoteRecordId}'");
            }
            
            if (quoteRecord is not null)
            {
                var quoteRecordMapper = new NameQuoteRecordMapper();
                quoteRecordMapper.Map(quoteRecord, name);
            }

            // The name is handed to the repository with state New; it is not validated here.
            await namesRepository.Add(name);
            
            return new NameResult
            {
                State = EntityState.New,
                Data = name,
                ZipCodeResult = zipResult
            };
        }

        public async Task<NameValidateResult> Validate(NameResult nameResult)
        {
            var data = nameResult.Data;
            
            // The validation context comes from the name result itself.
            var validationResult = await validation.Validate(data, nameResult.GenerateValidationContext());

            // Handle the zip code next
            if (nameResult.ZipCodeResult is { State: EntityState.New })
            {
                var zipValidationResult = await zipCodesService.Validate(nameResult.ZipCodeResult);
                
                // The child key "ZipCode" must match nameof(Name.ZipCode), which Save uses to find
                // it.
                validationResult.AddChild<ZipCode, ZipCodeResult>("ZipCode", zipValidationResult);
            }

            return new NameValidateResult
            {
                Data = validationResult.IsValid ? data : null,
                Result = nameResult,
                Validation = validationResult
            };
        }

        public async Task<NameSaveResult> ValidateAndSave(NameResult nameResult)
        {
            var validateResult = await Validate(nameResult);
            return await Save(validateResult);
        }
        
        public async Task<NameSaveResult> Save(NameValidateResult validateResult)
        {
            var data = validateResult.Data;
            
            // Invalid or empty data is returned as is, with nothing written.
            if (data is null || !validateResult.IsValid)
            {
                return NameSaveResult.FromValidationResult(validateResult);
            }

            // Changed fields are taken before the zip code and name are saved, and later decide
            // whether the address-change event is published.
            var changedFields = namesRepository.ChangedFields(data);
            
            await namesRepository.BeginTransaction();
            
            // See if we need to save a zip code
            var zipKey = nameof(Name.ZipCode);
            // Only a new zip code whose validation was attached by Validate is saved.
            if (validateResult.Result.ZipCodeResult is { State: EntityState.New } && validateResult.Validation.HasChild(zipKey))
            {
                var zipValidation = validateResult.Validation.GetChild<ZipCodeValidationResult>(zipKey);
                await zipCodesService.Save(zipValidation);
                // The name is pointed at the saved zip code by both id and object.
                data.ZipCodeId = zipValidation.Data.Id;
                data.ZipCode = zipValidation.Data;
            }
            
            await namesRepository.Save(data);

            // The event is published only after the save, and only if the street address or zip
            // code id changed; its handler refreshes the name's geocodes.
            if (changedFields.AnyKeys(nameof(Name.StreetAddress), nameof(Name.ZipCodeId)))
            {
                await eventBus.PublishAsync(new NameAddressChangeEvent(data));
            }
            
            return NameSaveResult.FromValidationResult(validateResult);
        }
    }
}
