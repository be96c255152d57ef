/*
 * Invoice queries, whole or filtered by search text, that InvoicesService forwards to its
 * repository.
 */
using System.Linq;
using CalvaTra.DataModels.Invoices;

namespace CalvaTra.Core.Modules.Sales.Invoices.Services
{
    public interface IInvoicesService
    {
        IQueryable<Invoice> GetQueryable(bool untracked = false);

        IQueryable<Invoice> SearchBy(string searchBy, bool untracked = false);
    }
}
