using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Repositories
{
    public interface ISalespersonRepository
    {
        /// <summary>
        /// Loads the salesperson with the commissions, sorted by category.
        /// </summary>
        Task<Salesperson> GetById(string id, bool untracked = false);

        Task<IEnumerable<Salesperson>> GetByIds(IEnumerable<string> ids, bool untracked = false);
        Task Add(Salesperson entity);
        Task<bool> Save(Salesperson entity);
        Task<bool> Delete(Salesperson salesperson);
        IQueryable<Salesperson> GetQueryable(bool untracked = false);

        /// <summary>
        /// The search text goes into the SQL as parameters.
        /// </summary>
        IQueryable<Salesperson> SearchBy(string searchBy, bool untracked = false);
    }
}
