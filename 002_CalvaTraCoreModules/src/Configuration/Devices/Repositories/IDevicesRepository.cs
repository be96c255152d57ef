/*
 * Data access for Device entities: add, save, delete, fetch one by Guid, or query all or by a
 * search text; each reader takes an untracked flag that defaults to false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;

namespace CalvaTra.Core.Modules.Configuration.Devices.Repositories
{
    public interface IDevicesRepository
    {
        Task Add(Device entity);
        Task<bool> Save(Device device);
        Task<bool> Delete(Device device);
        Task<Device> GetById(Guid id, bool untracked = false);
        IQueryable<Device> GetQueryable(bool untracked = false);
        IQueryable<Device> SearchBy(string searchBy, bool untracked = false);
    }
}
