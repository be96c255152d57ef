using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Repositories
{
    public interface IZipCodesRepository
    {
        Task<ZipCode> GetById(string id, bool untracked = false);
        Task<IEnumerable<ZipCode>> GetByIds(IEnumerable<string> ids, bool untracked = false);

        /// <summary>
        /// Tracks the zip code; nothing is written until Save.
        /// </summary>
        Task Add(ZipCode zipCode);

        Task<bool> Save(ZipCode zipCode);
    }
}
