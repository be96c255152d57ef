using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Names.Repositories
{
    public interface INamesRepository
    {
        Task BeginTransaction();
        Task<Name> GetById(string id, bool untracked = false);
        Task<IEnumerable<Name>> GetByIds(IEnumerable<string> ids, bool untracked = false);

        /// <summary>
        /// Tracks the name with its posting record; nothing is written until Save.
        /// </summary>
        Task Add(Name name);

        Task<bool> Save(Name name);
        EntityChangedFields ChangedFields(Name name);
    }
}
