/*
 * Coordinates the vendor lifecycle across the repository, the zip code service, code generation,
 * validation and the event bus. Callers get a VendorResult from GetById or New, then call
 * Validate, then Save, or ValidateAndSave for both steps; nothing is written until Save. New
 * attaches an existing zip code or stages a new one, and Validate checks a new zip code as a child
 * result under "ZipCode". Save stores that new zip code first, points the vendor at it, saves the
 * vendor inside a transaction, and publishes VendorAddressChangeEvent when the zip code id or
 * street address changed.
 */
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Services;
using CalvaTra.Core.Modules.Contacts.Vendors.Events;
using CalvaTra.Core.Modules.Contacts.Vendors.Models;
using CalvaTra.Core.Modules.Contacts.Vendors.Repositories;
using CalvaTra.Core.Modules.Contacts.Vendors.Validation;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Services;
using CalvaTra.DataModels.Contacts;
using Vendor = CalvaTra.DataModels.Contacts.Vendor;
using CalvaTra.Core.Configuration.Events;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Services
{
    public class VendorsService : IVendorsService
    {
        private readonly IVendorsRepository vendorsRepository;
        private readonly VendorValidationService validation;
        private readonly IZipCodesService zipCodesService;
        private readonly CodeGeneratorService codeGenerator;
        private readonly EventBus eventBus;

        public VendorsService(IVendorsRepository vendorsRepository,
            VendorValidationService validation, IZipCodesService zipCodesService,
            CodeGeneratorService codeGenerator, EventBus eventBus)
        {
            this.vendorsRepository = vendorsRepository;
            this.validation = validation;
            this.zipCodesService = zipCodesService;
            this.codeGenerator = codeGenerator;
            this.eventBus = eventBus;
        }

        public async Task<VendorResult?> GetById(string id)
        {
            // Loaded with tracking, so edits the caller makes to this instance are written when
            // Save runs.
            Vendor? vendor = await vendorsRepository.GetById(id, false);

            if (vendor == null)
                return null;

            return new VendorResult { State = API.Validation.EntityState.Existing, Data = vendor, ZipCodeResult = vendor.ZipCode != null 
                ? new ZipCodeResult { State = API.Validation.EntityState.Existing, Data = vendor.ZipCode } : null };
        }

        public async Task<VendorResult> New(Vendor vendor, string quoteRecordId = "\"")
        {
            if (!quoteRecordId.StartsWith("\""))
                throw new ArgumentException($"Invalid quote record '{quoteRecordId}'");

            // The id comes from an attached ZipCode object first, then from ZipCodeId. A known id
            // replaces the attached object with the stored zip code. An unknown id with an
            // attached object stages that object as a new zip code. An unknown id with no object
            // leaves zipResult null.
            var zipCodeId = vendor.ZipCode?.Id ?? vendor.ZipCodeId;
            ZipCodeResult? zipResult = null;

            if (!string.IsNullOrWhiteSpace(zipCodeId))
            {
                zipResult = await zipCodesService.GetById(zipCodeId);

                if (zipResult != null)
                    vendor.ZipCode = zipResult.Data;
                else if (vendor.ZipCode != null)
                    zipResult = await zipCodesService.New(vendor.ZipCode);
            }

            // A blank Id is replaced by a generated code; an Id the caller supplied is kept.
            if (vendor.Id.IsNullOrWhitespace())
                vendor.Id = codeGenerator.GetCode(vendor);

            if (await vendorsRepository.GetById(quoteRecordId) == null && quoteRecordId != "\"")
                throw new ArgumentException($"Invalid quote record '{quoteRecordId}'");

            // Only staged in the context; Save writes it.
            vendorsRepository.Add(vendor);

            return new VendorResult { State = API.Validation.EntityState.New, Data = vendor, ZipCodeResult = zipResult };
        }

        public Task<bool> Delete(VendorResult vendor)
        {
            return vendorsRepository.Delete(vendor.Data);
        }

        public async Task<VendorValidateResult> Validate(VendorResult vendorResult)
        {
            var vendor = vendorResult.Data;
            var validationResult = await validation.Validate(vendor, vendorResult.GenerateValidationContext());

            // Only a zip code being created is validated here; an existing one is not checked
            // again.
            if (vendorResult.ZipCodeResult is { State: API.Validation.EntityState.New })
            {

                var zipResult = await zipCodesService.Validate(vendorResult.ZipCodeResult);
                // This key must equal nameof(Vendor.ZipCode), which Save uses to find the child.
                validationResult.AddChild("ZipCode", zipResult);
            }

            // Data is null when validation fails; Save then skips writing and returns the
            // validation details.
            return new VendorValidateResult
            {
                Data = validationResult.IsValid ? vendor : null,
                Result = vendorResult,
                Validation = validationResult
            };
        }

        public async Task<VendorSaveResult> ValidateAndSave(VendorResult vendorResult)
        {
            var validateResult = await Validate(vendorResult);
            return await Save(validateResult);
        }

        public async Task<VendorSaveResult> Save(VendorValidateResult validateResult)
        {
            var vendor = validateResult.Data;

            // Invalid or data-less results return at once, before any transaction is opened.
            if (vendor == null || !validateResult.IsValid)
                return VendorSaveResult.FromValidationResult(validateResult);

            // Read before any save in this method, so the address check below sees the changes the
            // caller made.
            var changedFields = vendorsRepository.ChangedFields(vendor);

            await vendorsRepository.BeginTransaction();

            const string zipCode = nameof(Vendor.ZipCode);

            // The zip code is saved first so its Id can be copied to the vendor's ZipCodeId before
            // the vendor row is written.
            if (validateResult.Result.ZipCodeResult is { State: API.Validation.EntityState.New }
                && validateResult.Validation.HasChild(zipCode))
            {
                var zipValidation = 
                    validateResult.Validation.GetChild<ZipCodeValidationResult>(zipCode);

                await zipCodesService.Save(zipValidation);

                vendor.ZipCodeId = zipValidation.Data.Id;
                vendor.ZipCode = zipValidation.Data;
            }

            // Commits the transaction opened above, if this repository opened it.
            await vendorsRepository.Save(vendor);

            // Changing only the vendor's name publishes nothing, while changing StreetAddress or
            // switching to another zip code publishes one event after the save.
            if (changedFields.AnyKeys(nameof(Vendor.ZipCodeId),
                                      nameof(Vendor.StreetAddress)))
            {
                await eventBus.PublishAsync(new VendorAddressChangeEvent(vendor));
            }

            return VendorSaveResult.FromValidationResult(validateResult);
        }

        public IQueryable<Vendor> SearchBy(string searchBy, bool untracked = false)
        {
            return vendorsRepository.SearchBy(searchBy, untracked);
        }

        public Task<bool> Exists(string id)
        {
            return vendorsRepository.Exists(id);
        }
    }
}
