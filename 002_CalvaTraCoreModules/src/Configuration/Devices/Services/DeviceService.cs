/*
 * Wraps the device repository with create, validate, save and delete steps for callers. A device
 * comes from New or GetById as a DeviceResult and passes through Validate into a
 * DeviceValidateResult. Save then writes it to the database only when validation passed, and
 * ValidateAndSave chains those last two steps.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Devices.Models;
using CalvaTra.Core.Modules.Configuration.Devices.Repositories;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

namespace CalvaTra.Core.Modules.Configuration.Devices.Services
{
    public class DeviceService : IDeviceService
    {
        private readonly IDevicesRepository repository;

        public DeviceService(
            IDevicesRepository repository)
        {
            this.repository = repository;
        }

        public async Task<DeviceResult> New(Device device)
        {
            // The Id is set here, before the device is handed to the repository, which only queues
            // it for insert.
            device.Id = Guid.NewGuid();
            await this.repository.Add(device);
            return new DeviceResult
            {
                State  = EntityState.New,
                Data = device
            };
        }

        public DeviceValidateResult Validate(DeviceResult deviceResult)
        {
            var device = deviceResult.Data;
            var validation = new ValidationResultList();
            // Name is the only field checked here. An empty or whitespace-only name adds a
            // blocking error on that property.
            if (device.Name.IsNullOrWhitespace())
            {
                validation.Add(new ValidationNotice(nameof(Device.Name), "This field is required.", ErrorLevel.Error, false, Array.Empty<ValidationSuggestion>()));
            }
            return new DeviceValidateResult()
            {
                Data       = validation.IsValid ? deviceResult.Data : null,
                Validation = validation,
                Result     = deviceResult
            };
        }

        public async Task<DeviceSaveResult> ValidateAndSave(DeviceResult deviceResult)
        {
            return await Save(Validate(deviceResult));
        }

        /// <summary>
        /// Saves the data from a validate result to the database
        /// </summary>
        public async Task<DeviceSaveResult> Save(DeviceValidateResult validateResult)
        {
            var device = validateResult.Data;
            // An invalid or data-less result is turned into a save result without touching the
            // repository.
            if (!validateResult.IsValid || device == null)
            {
                return DeviceSaveResult.FromValidateResult(validateResult);
            }
            await repository.Save(device);
            return DeviceSaveResult.FromValidateResult(validateResult);
        }

        public Task<bool> Delete(DeviceResult device)
        {
            // The repository removes the entity and saves at once, so no separate Save call is
            // needed.
            return this.repository.Delete(device.Data);
        }

        public async Task<DeviceResult> GetById(Guid id, bool untracked = false)
        {
            var device = await this.repository.GetById(id,untracked);
            // A missing Id gives null instead of a DeviceResult, so callers must check the result
            // before using it.
            if (device == null) return null;
            return new DeviceResult
            {
                State  = EntityState.Existing,
                Data = device
            };
        }

        public IQueryable<Device> GetQueryable(bool untracked = false)
        {
            return this.repository.GetQueryable(untracked);
        }
        
        public IQueryable<Device> SearchBy(string searchBy, bool untracked = false)
        {
            return this.repository.SearchBy(searchBy, untracked);
        }

    }
}
