/*
 * Adds the parent load, the log history and the combined transaction lines to a Shipment in the
 * GraphQL schema. Each field batches its keys through a data loader, so sibling shipments in one
 * request share one query per table. TransactionShipments runs up to three grouped loads (invoice,
 * work order and rental lines) as parallel tasks. It gathers their rows into a thread-safe bag and
 * returns them as one list of ITransactionShipment. The three flags decide which tables are
 * queried at all.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Dispatching;
using HotChocolate.Fetching;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Extensions
{
    [ExtendObjectType(typeof(Shipment))]
    public class ShipmentsExtension
    {
        public Task<Load> Load([Parent] Shipment shipment, IResolverContext context
            , [Service] ICompanyDbContextFactory factory)
        {
            // The result is keyed by load Id, and the loader's task is returned unawaited straight
            // to the caller.
            return context.BatchDataLoader<string, Load>(async (keys, ct) => (await factory.CreateDbContext().Loads
                .Where(l => keys.Contains(l.Id))
                    .ToListAsync(ct)).ToDictionary(l => l.Id)).LoadAsync(shipment.LoadId);
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<ShipmentLog[]> Logs([Parent] Shipment shipment, IResolverContext context
            , [Service] ICompanyDbContextFactory factory)
        {
            // Logs are grouped by ShipmentId and ordered newest first. A shipment with no logs
            // gets an empty array.
            return await context.GroupDataLoader<string, ShipmentLog>(async (keys, ct) => 
                (await factory.CreateDbContext().ShipmentLogs
                    .Where(s => keys.Contains(s.ShipmentId))
                    .OrderByDescending(s => s.Date)
                    .ToListAsync(ct)).ToLookup(s => s.ShipmentId))
                .LoadAsync(shipment.Id);
        }
        
        [GraphQLDescription("All the invoices, work orders and rentals on the shipment")]
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<ITransactionShipment>> TransactionShipments([Parent] Shipment shipment, IResolverContext context
            , [Service] ICompanyDbContextFactory factory
            , bool includeRentals = true
            , bool includeInvoices = true
            , bool includeWorkOrders = true)
        { 
            // The tasks below add to this bag concurrently. The bag keeps no order, so the
            // returned list mixes invoice, work order and rental lines in no fixed sequence.
            ConcurrentBag<ITransactionShipment> result = new ConcurrentBag<ITransactionShipment>();
            // Holds one task per included kind. With all three flags false the list stays empty,
            // WhenAll completes at once and an empty list is returned.
            List<Task> tasks = new List<Task>();
            
            if (includeInvoices)
            {
                tasks.Add(Task.Run(async () =>
                {
                    // Each kind builds its own FetchGroup keyed by ShipmentId, and this shipment's
                    // lines are read from that lookup. For example, with includeRentals false only
                    // the invoice and work order tables are queried.
                    var dataLoader = new FetchGroup<string, InvoiceShipment>(async (keys, ct) =>
                        (await factory.CreateDbContext().InvoiceShipments
                            .Where(i => keys.Contains(i.ShipmentId))
                            .ToListAsync(ct)).ToLookup(i => i.ShipmentId));
                    
                    var rentals = await context.GroupDataLoader(dataLoader).LoadAsync(shipment.Id);

                    foreach (var i in rentals)
                    {
                        result.Add(i);
                    }
                }));
            }
            
            if (includeWorkOrders)
            {
                tasks.Add(Task.Run(async () =>
                {
                    var dataLoader = new FetchGroup<string, WorkOrderShipment>(async (keys, ct) =>
                        (await factory.CreateDbContext().WorkOrderShipments
                            .Where(i => keys.Contains(i.ShipmentId))
                            .ToListAsync(ct)).ToLookup(i => i.ShipmentId));
                    
                    var rentals = await context.GroupDataLoader(dataLoader).LoadAsync(shipment.Id);

                    foreach (var i in rentals)
                    {
                        result.Add(i);
                    }
                }));
            }
            
            if (includeRentals)
            {
                tasks.Add(Task.Run(async () =>
                {
                    var dataLoader = new FetchGroup<string, RentalShipment>(async (keys, ct) =>
                        (await factory.CreateDbContext().RentalShipments
                            .Where(r => keys.Contains(r.ShipmentId))
                            .ToListAsync(ct)).ToLookup(r => r.ShipmentId));
                    
                    var rentals = await context.GroupDataLoader(dataLoader).LoadAsync(shipment.Id);

                    foreach (var i in rentals)
                    {
                        result.Add(i);
                    }
                }));
            }

            // Waits for every started load so the bag is complete before it is copied. An
            // exception from any task surfaces here.
            await Task.WhenAll(tasks);
            
            // Copies the bag's contents at this point into the list the field returns.
            return result.ToList();
        }
    }
}
