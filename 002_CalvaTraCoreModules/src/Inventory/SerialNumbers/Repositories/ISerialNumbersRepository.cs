using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Repositories
{
    /// <summary>
    /// Loads, adds, saves and deletes serial numbers of the company database.
    /// </summary>
    public interface ISerialNumbersRepository :
        IEntityGetRepository<SerialNumber, string>,
        IEntityQueryableRepository<SerialNumber>,
        IEntityDeleteRepository<SerialNumber>
    {
        void Add(SerialNumber serialNumber);
        Task<bool> Save(SerialNumber serialNumber);
    }
}
