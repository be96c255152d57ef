/*
 * Provides data access to InvoiceLoaded rows over the company database context and takes all of
 * its behaviour from the generic base repository.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Invoices;

namespace CalvaTra.Core.Modules.Sales.Invoices.Repositories
{
    public class InvoicesLoadedRepository : Repository<InvoiceLoaded, CompanyDbContext>
    {
        public InvoicesLoadedRepository(CompanyDbContext context)
            : base(context)
        {
        }
    }
}
