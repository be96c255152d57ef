using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Customers.Repositories
{
    public interface ICustomersRepository
    {
        Task BeginTransaction();
        Task<Customer> GetById(string id, bool untracked = false);
        Task<IEnumerable<Customer>> GetByIds(IEnumerable<string> ids, bool untracked = false);

        /// <summary>
        /// Tracks the customer with its posting record; nothing is written until Save.
        /// </summary>
        Task Add(Customer customer);

        Task<bool> Save(Customer customer);
        EntityChangedFields ChangedFields(Customer customer);
    }
}
