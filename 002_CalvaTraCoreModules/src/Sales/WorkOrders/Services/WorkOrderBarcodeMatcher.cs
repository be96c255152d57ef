/*
 * Turns a scanned barcode into a work order id. It returns a match for that work order, if it
 * exists, and one for each invoice whose original order id equals it. Codes that do not yield a
 * number produce an empty list.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Barcodes;
using CalvaTra.Core.Modules.Barcodes.Services;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.WorkOrders;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Sales.WorkOrders.Services;

internal class WorkOrderBarcodeMatcher : IBarcodeMatcher
{
    private readonly ICompanyDbContextFactory factory;

    public WorkOrderBarcodeMatcher(ICompanyDbContextFactory factory)
    {
        this.factory = factory;
    }

    public async Task<List<BarcodeMatch>> Match(string code, CancellationToken ctx = default)
    {
        var context = factory.CreateDbContext();
        var matches = new List<BarcodeMatch>();

        long workOrderId;
        // "0001234" (7 characters) gives "1234". "#1110001234" (11 characters) drops "#111" and
        // then the zeros, giving "1234". Any other length gives null, which TryParse rejects, and
        // all zeros gives "", which it also rejects.
        var rawOrder = code.Length switch
        {
            // WorkOrder
            7 => code.TrimStart('0'),
            11 when code.StartsWith("#111") => code[4..].TrimStart('0'),
            _ => null
        };

        if (!long.TryParse(rawOrder, out workOrderId))
        {
            return matches;
        }

        var workOrderQuery = context.WorkOrder.Select(w => w.Id);

        var workOrder = await workOrderQuery.FirstOrDefaultAsync(id => id == workOrderId, ctx);

        // Projecting to the id column makes FirstOrDefaultAsync return 0 when nothing matches, so
        // 0 means not found; invoices are still looked up either way.
        if (workOrder != 0)
        {
            matches.Add(new BarcodeMatch {Id = workOrder.ToString(), EntityType = "WorkOrder"});
        }

        var invoices = await context.Invoice.Where(i => i.OrigOrderId == workOrderId).Select(i => i.Id).ToListAsync(ctx);

        if (invoices.Any())
        {
            matches.AddRange(invoices.Select(
                invoiceId => new BarcodeMatch {Id = invoiceId.ToString(), EntityType = "Invoice"}
            ));
        }

        return matches;
    }

    public string[] MatchTypes => new[] {"WorkOrder", "Invoice"};
}
