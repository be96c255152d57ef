/*
 * Reads customer types by a single id or by a set of ids, optionally without change tracking,
 * returning them asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.CustomerTypes.Repositories
{
    public interface ICustomerTypeRepository
    {
        Task<CustomerType> GetById(string id, bool untracked = false);
        Task<IEnumerable<CustomerType>> GetByIds(IEnumerable<string> ids, bool untracked = false);
    }
}
