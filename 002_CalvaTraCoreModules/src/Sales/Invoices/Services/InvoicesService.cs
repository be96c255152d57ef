using CalvaTra.Core.Modules.Sales.Invoices.Repositories;
using CalvaTra.DataModels.Invoices;
using System.Linq;

namespace CalvaTra.Core.Modules.Sales.Invoices.Services
{
    public class InvoicesService : IInvoicesService
    {
        private readonly IInvoicesRepository repository;

        public InvoicesService(IInvoicesRepository repository)
        {
            this.repository = repository;
        }

        public IQueryable<Invoice> GetQueryable(bool untracked = false)
        {
            return repository.GetQueryable(untracked);
        }

        /// <summary>
        /// A null or whitespace searchBy returns every invoice; any other text is matched by the
        /// repository's generated search SQL.
        /// </summary>
        public IQueryable<Invoice> SearchBy(string searchBy, bool untracked = false)
        {
            return repository.SearchBy(searchBy, untracked);
        }
    }
}
