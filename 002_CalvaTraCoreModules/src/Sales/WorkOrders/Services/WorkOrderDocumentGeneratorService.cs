/*
 * Supplies WorkOrder entities to the shared document-generation base, which receives every
 * registered IDocumentGenerator<WorkOrder> through its constructor. GetEntity loads one work order
 * with its details, customer and customer zip code, so generators can read those navigations
 * without further queries.
 */
using CalvaTra.API.DocumentGeneration;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Attributes;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services;
using CalvaTra.DataModels;
using CalvaTra.DataModels.WorkOrders;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Sales.WorkOrders.Services
{
    [DocumentGeneratorService]
    public class WorkOrderDocumentGeneratorService : DocumentGeneratorService<WorkOrder, long>
    {
        private readonly ICompanyDbContextFactory contextFactory;

        public WorkOrderDocumentGeneratorService(
            IEnumerable<IDocumentGenerator<WorkOrder>> generators,
            ICompanyDbContextFactory contextFactory)
            : base(generators)
        {
            this.contextFactory = contextFactory;
        }

        public override async Task<WorkOrder?> GetEntity(long id)
        {
            // Each call builds a new context from the factory, and FirstOrDefaultAsync yields null
            // when no work order has the given id.
            return await contextFactory.CreateDbContext().WorkOrder
                .Include(w => w.Details)
                .Include(w => w.Customer)
                    .ThenInclude(c => c.ZipCode)
                .FirstOrDefaultAsync(w => w.Id == id);
        }
    }
}
