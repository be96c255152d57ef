/*
 * Device operations built on DeviceResult wrappers: New wraps a fresh device, Validate turns a
 * result into a DeviceValidateResult, Save stores that, and ValidateAndSave does both in one call;
 * GetById, GetQueryable and SearchBy take the same untracked flag as the repository's readers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Devices.Models;

namespace CalvaTra.Core.Modules.Configuration.Devices.Services
{
    public interface IDeviceService
    {
        Task<DeviceResult> New(Device device);
        DeviceValidateResult Validate(DeviceResult deviceResult);
        Task<DeviceSaveResult> ValidateAndSave(DeviceResult deviceResult);
        Task<DeviceSaveResult> Save(DeviceValidateResult validateResult);
        Task<bool> Delete(DeviceResult device);
        Task<DeviceResult> GetById(Guid id, bool untracked = false);
        IQueryable<Device> GetQueryable(bool untracked = false);
        IQueryable<Device> SearchBy(string searchBy, bool untracked = false);
    }
}
