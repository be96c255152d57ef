using System.Linq;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Invoices;

namespace CalvaTra.Core.Modules.Sales.Invoices.Repositories
{
    /// <summary>
    /// Reads and searches the invoices of the company database.
    /// </summary>
    public interface IInvoicesRepository : IEntityQueryableRepository<Invoice>
    {
        /// <summary>
        /// Invoices matching the search text through the search tables; a null or blank search
        /// gives every invoice.
        /// </summary>
        IQueryable<Invoice> SearchBy(string? searchBy, bool untracked = false);
    }
}
