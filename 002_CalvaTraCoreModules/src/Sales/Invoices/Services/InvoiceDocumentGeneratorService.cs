/*
 * Supplies invoices to document generation. The base class receives every registered generator for
 * Invoice. This class loads the invoice by id together with its details, its customer and that
 * customer's zip code, so generators can read them.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Attributes;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services;
using CalvaTra.API.DocumentGeneration;
using CalvaTra.DataModels.Invoices;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Sales.Invoices.Services
{
    [DocumentGeneratorService(null)]
    public class InvoiceDocumentGeneratorService : DocumentGeneratorService<Invoice, long>
    {
        private readonly ICompanyDbContextFactory dbFactory;

        public InvoiceDocumentGeneratorService(
            IEnumerable<IDocumentGenerator<Invoice>> generators,
            ICompanyDbContextFactory dbFactory)
            : base(generators)
        {
            this.dbFactory = dbFactory;
        }

        public override async Task<Invoice> GetEntity(long id)
        {
            // Uses a context created by the factory rather than an injected one, and returns null
            // when no invoice has that id.
            return await dbFactory.CreateDbContext().Invoice
                .Include(i => i.Details)
                .Include(i => i.Customer)
                .ThenInclude(c => c.ZipCode)
                .FirstOrDefaultAsync(i => i.Id == id);
        }
    }
}
