/*
 * Keeps serial numbers in the repository behind a validation step. New fills the Id and adds the
 * entity to the repository, and GetById wraps a stored entity as an Update. Validate runs the
 * validation service and keeps Data only when the result is valid. Save or ValidateAndSave then
 * writes only when Data survived, and the validation result is returned either way. Delete
 * validates with the Delete state and calls the repository only when that passes, so callers must
 * read the returned results to learn whether anything was written or removed.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Repositories;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation.Mappers;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Services;

public class SerialNumbersService : ISerialNumbersService
{
    private readonly ISerialNumbersRepository repo;

    private readonly SerialNumberValidationService validation;

    private readonly SerialNumberValidateMapper mapper;

    public SerialNumbersService(ISerialNumbersRepository repo, SerialNumberValidationService validation, SerialNumberValidateMapper mapper)
    {
        this.repo = repo;
        this.validation = validation;
        this.mapper = mapper;
    }

    public async Task<Models.SerialNumberValidateResult> Validate(Models.SerialNumberResult serialNumberResult)
    {
        var serialNumber = serialNumberResult.Data;
        // The entity overload of the validation service maps the SerialNumber to its validate
        // model itself. The context comes from the wrapper, so the wrapper's State is what the
        // validators see.
        var validateResult = await validation.Validate(serialNumber, serialNumberResult.GenerateValidationContext());
        return new Models.SerialNumberValidateResult()
        {
            Data = validateResult.IsValid ? serialNumber : null,
            Result = serialNumberResult,
            Validation = validateResult
        };
    }

    /// <summary>
    /// Unlike the overload above, this one maps the entity here and picks the state from a flag,
    /// for example isNew false gives EntityState.Update. It returns a ValidateResult built from the
    /// list rather than a wrapper with Data.
    /// </summary>
    public async Task<ValidateResult> Validate(SerialNumber serialNumber, bool isNew = true)
    {
        var validateModel = mapper.Map(serialNumber);
        var context = new SerialNumberValidationContext
        {
            State = isNew ? EntityState.Create : EntityState.Update
        };

        return new ValidateResult(await validation.Validate(validateModel, context));
    }

    public async Task<Models.SerialNumberSaveResult> ValidateAndSave(Models.SerialNumberResult serialNumberResult)
    {
        var validateResult = await Validate(serialNumberResult);
        return await Save(validateResult);
    }

    public async Task<Models.SerialNumberSaveResult> Save(Models.SerialNumberValidateResult validateResult)
    {
        var serialNumber = validateResult.Data;
        // A null here means validation failed. The result still carries the validation errors, so
        // the caller sees why nothing was stored.
        if (serialNumber is null)
        {
            return Models.SerialNumberSaveResult.FromValidateResult(validateResult);
        }

        // The repository's return value is not used. The save result is built from the validation
        // outcome only.
        await repo.Save(serialNumber);

        return Models.SerialNumberSaveResult.FromValidateResult(validateResult);
    }

    /// <summary>
    /// The key is built from item and serial number, for example item SOLMEREN with serial 123 gives
    /// "SOLMEREN/123", so Id must not be set by the caller and the pair must be unique.
    /// </summary>
    public Task<Models.SerialNumberResult> New(SerialNumber serialNumber)
    {
        serialNumber.Id = $"{serialNumber.ItemId}/{serialNumber.SerialNum}";

        repo.Add(serialNumber);
        return Task.FromResult(new Models.SerialNumberResult
        {
            State = EntityState.Create,
            Data = serialNumber
        });
    }

    public async Task<DeleteResult> Delete(Models.SerialNumberResult serialNumber)
    {
        var validateModel = mapper.Map(serialNumber.Data);

        var context = new SerialNumberValidationContext { State = EntityState.Delete };
        var validationResult = await validation.Validate(validateModel, context);

        // This stays false when validation fails, so the DeleteResult reports both the errors and
        // that no row was removed.
        var deleted = false;

        if (validationResult.IsValid)
        {
            deleted = await repo.Delete(serialNumber.Data);
        }

        return new DeleteResult(validationResult, deleted);
    }
    public async Task<Models.SerialNumberResult> GetById(string id)
    {
        var serialNumber = await repo.GetById(id);
        if (serialNumber is null)
        {
            // Callers get null rather than an empty wrapper for an unknown id and must check for
            // it.
            return null;
        }

        // Loaded entities are marked Update so that later validation treats them as existing rows.
        return new Models.SerialNumberResult
        {
            State = EntityState.Update,
            Data = serialNumber
        };
    }
}
