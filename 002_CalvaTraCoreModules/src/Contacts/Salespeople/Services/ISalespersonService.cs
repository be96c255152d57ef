/*
 * Contract for loading, creating, saving, deleting and searching salespeople, each wrapped in a
 * SalespersonResult that carries the entity and its state.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.Salespeople.Models;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Services
{
    public interface ISalespersonService
    {
        Task<SalespersonResult> GetById(string id, bool untracked = false);

        Task<SalespersonResult> New(Salesperson salesperson);

        Task<SalespersonSaveResult> ValidateAndSave(SalespersonResult salespersonResult);

        Task<bool> Delete(SalespersonResult salesperson);

        /// <summary>
        /// Returns a query; nothing runs until the caller enumerates it.
        /// </summary>
        IQueryable<Salesperson> SearchBy(string searchBy, bool untracked = false);
    }
}
