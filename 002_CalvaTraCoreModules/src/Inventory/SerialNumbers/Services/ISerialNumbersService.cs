using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Services;

/// <summary>
/// Loads, creates, validates, saves and deletes serial numbers. New only stages a serial number;
/// it is written by Save once it is valid.
/// </summary>
public interface ISerialNumbersService
{
    Task<Models.SerialNumberResult> GetById(string id);
    Task<Models.SerialNumberResult> New(SerialNumber serialNumber);
    Task<Models.SerialNumberValidateResult> Validate(Models.SerialNumberResult serialNumberResult);
    Task<ValidateResult> Validate(SerialNumber serialNumber, bool isNew = true);
    Task<Models.SerialNumberSaveResult> ValidateAndSave(Models.SerialNumberResult serialNumberResult);
    Task<Models.SerialNumberSaveResult> Save(Models.SerialNumberValidateResult validateResult);
    Task<DeleteResult> Delete(Models.SerialNumberResult serialNumber);
}
