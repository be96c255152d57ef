/*
 * Adds GraphQL mutations that put rentals, invoices and work orders onto dispatch loads or take
 * them off again. Each assign mutation looks up the link row between the document, or one of its
 * items, and a Shipment. It then deletes that link and its shipment, moves the existing shipment
 * to the new load, or creates a link, shipment, first "Assignment" log and delivery address as one
 * graph. The remove mutations start from the shipment instead and return a query for the affected
 * document with its related data included. Every mutation builds its own context from the injected
 * factory and commits with a single SaveChangesAsync.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.WebServer.Lib.GraphQL;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL
{
    /// <summary>
    /// The methods below become fields on the schema's root Mutation type rather than forming a
    /// type of their own.
    /// </summary>
    [ExtendObjectType(Name = "Mutation")]
    public class DispatcherMutations
    {
        /// <summary>
        /// Returns NotOk only when rentalId is null or empty. Every other path returns Ok,
        /// including when no link was found to remove.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingAssignRentalToLoad(
            string rentalId,
            string loadId,
            string itemId,
            DateTime? shipmentDate,
            [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            // An empty itemId is turned into null, so "" and null both address the link for the
            // whole rental rather than one detail. With itemId "", the lookups below compare
            // RentalDetailId against null and match only rows that have no detail id.
            if (itemId == "")
            {
                itemId = null;
            }

            // All reads and changes below are tracked on this one context and written together by
            // the SaveChangesAsync at the end of the method.
            var context = factory.CreateDbContext();

            // This check runs after the itemId normalization but before any query, so a missing
            // rentalId touches nothing.
            if (String.IsNullOrEmpty(rentalId))
            {
                return Result.NotOk();
            }

            if (String.IsNullOrEmpty(loadId))
            {
                // An empty loadId means "unassign": the shipment link for this rental and detail
                // (null for the whole rental) is removed with the shipment made for it; if none
                // exists, nothing changes and the call still returns Ok.
                var existingShipment = await context
                    .RentalShipments
                    .Include(s => s.Shipment)
                    .FirstOrDefaultAsync(s =>
                        s.RentalDetailId == itemId
                     && s.RentalId == rentalId);

                if (existingShipment != null)
                {
                    // The shipment was loaded through Include, so it is tracked and is deleted in
                    // the same save as its link.
                    context.Remove(existingShipment);
                    if (existingShipment.Shipment != null)
                    {
                        context.Remove(existingShipment.Shipment);
                    }
                }
            }
            else
            {
                // ShippingCustomer and Dates are loaded because the create branch reads the
                // customer's street address and zip code and the first date entry.
                var rental = await context
                    .Rentals
                    .Include(r => r.ShippingCustomer)
                    .Include(r => r.Dates)
                    .FirstOrDefaultAsync(r => r.Id == rentalId);

                // The link is matched on both rental and detail id. Each rental therefore has at
                // most one link looked at per itemId value, with null meaning the rental as a
                // whole.
                var shipment = await context
                    .RentalShipments
                    .Include(s => s.Shipment)
                    .Where(m => m.RentalId == rentalId)
                    .FirstOrDefaultAsync(m => m.RentalDetailId == itemId);

                // When a link and its shipment both exist, only LoadId changes. The shipment date
                // stays as it was and no new log entry is written.
                if (shipment != null && shipment.Shipment != null)
                {
                    shipment.Shipment.LoadId = loadId;
                }
                else
                {
                    // The keys are generated first so that the link, shipment, log and address can
                    // point at each other before anything is saved. The single Add below queues
                    // the whole graph for insert.
                    var addressId = Guid.NewGuid().ToString();
                    var shipmentId = Guid.NewGuid().ToString();

                    // The shipment date falls back in order: shipmentDate if given, otherwise the
                    // StartDate of the first entry in rental.Dates, otherwise the current time.
                    // For example, with shipmentDate null and a first date entry starting on some
                    // day, the shipment takes that day.
                    context.Add(new RentalShipment
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        Updated = DateTime.Now,
                        RentalId = rentalId,
                        ShipmentId = shipmentId,
                        Shipment = new Shipment
                        {
                            Id = shipmentId,
                            Added = DateTime.Now,
                            Updated = DateTime.Now,
                            Date = shipmentDate ?? rental.Dates.FirstOrDefault()?.StartDate ?? DateTime.Now,
                            LoadId = loadId,
                            Logs = new()
                            {
                                new ShipmentLog
                                {
                                    // The first log entry is stamped with the current time
                                    // whatever shipmentDate was, and records the "Assignment"
                                    // status.
                                    Id = Guid.NewGuid().ToString(),
                                    Added = DateTime.Now,
                                    Updated = DateTime.Now,
                                    Date = DateTime.Now,
                                    Status = "Assignment",
                                    ShipmentId = shipmentId
                                }
                            },
                            DeliveryAddressId = addressId,
                            DeliveryAddress = new Address
                            {
                                Id = addressId,
                                Added = DateTime.Now,
                                Updated = DateTime.Now,
                                Line1 = rental.ShippingCustomer.StreetAddress,
                                ZipCodeId = rental.ShippingCustomer.ZipCodeId
                            }
                        },
                        RentalDetailId = itemId
                    });
                }

                rental = null;
            }
            // A single save commits either the deletions or the update or insert. If nothing was
            // found to remove, it has no changes to write.
            await context.SaveChangesAsync();

            return Result.Ok();
        }

        /// <summary>
        /// Follows the rental flow keyed by the numeric invoiceId. There is no guard on invoiceId,
        /// so every value reaches the queries.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingAssignInvoiceToLoad(
            long invoiceId,
            string loadId,
            string itemId,
            DateTime? shipmentDate,
            [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            // As in the rental mutation, "" becomes null so it matches the invoice-level shipment
            // link that has no ItemId.
            if (itemId == "")
            {
                itemId = null;
            }

            var context = factory.CreateDbContext();

            if (String.IsNullOrEmpty(loadId))
            {
                // With no load, the shipment of this invoice for the given itemId is removed,
                // as in the rental path, which also matches the detail id.
                var existingShipment = await context
                    .InvoiceShipments
                    .Include(s => s.Shipment)
                    .FirstOrDefaultAsync(s =>
                        s.InvoiceId == invoiceId
                     && s.ItemId == itemId);

                if (existingShipment != null)
                {
                    context.Remove(existingShipment);
                    if (existingShipment.Shipment != null)
                    {
                        context.Remove(existingShipment.Shipment);
                    }
                }
            }
            else
            {
                // ShipToName and Customer are each loaded with their ZipCode, because the address
                // choice further down tests whether ShipToName.ZipCode is present.
                var invoice = await context
                    .Invoice
                    .Include(r => r.ShipToName)
                    .ThenInclude(c => c.ZipCode)
                    .Include(r => r.Customer)
                    .ThenInclude(c => c.ZipCode)
                    .Include(r => r.Dates)
                    .FirstOrDefaultAsync(r => r.Id == invoiceId);

                // The link is matched on invoice and ItemId together, so each item, plus the
                // invoice-level null key, can sit on its own shipment.
                InvoiceShipment shipment = await context
                    .InvoiceShipments
                    .Include(s => s.Shipment)
                    .Where(m => m.InvoiceId == invoiceId)
                    .FirstOrDefaultAsync(m => m.ItemId == itemId);

                // An existing link with a shipment only has its LoadId moved. The date and the log
                // history are left unchanged.
                if (shipment != null && shipment.Shipment != null)
                {
                    shipment.Shipment.LoadId = loadId;
                }
                else
                {
                    var addressId = Guid.NewGuid().ToString();
                    var shipmentId = Guid.NewGuid().ToString();
                    // One timestamp is read once and reused, so Added, Updated, the log Date and
                    // the last-resort shipment date are all identical. The rental path instead
                    // reads DateTime.Now separately for each field.
                    var now = DateTime.Now;

                    // The delivery address comes from ShipToName only when its ZipCode was loaded,
                    // and from the Customer otherwise. For example, a ShipToName with no zip code
                    // falls back to the customer's street and zip. With no customer at all, the
                    // null-conditionals leave both address fields null.
                    context.Add(new InvoiceShipment
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = now,
                        Updated = now,
                        InvoiceId = invoiceId,
                        ShipmentId = shipmentId,
                        Shipment = new Shipment
                        {
                            Id = shipmentId,
                            Added = now,
                            Updated = now,
                            Date = shipmentDate ?? invoice.Dates.FirstOrDefault()?.StartDate ?? now,
                            LoadId = loadId,
                            Logs = new()
                            {
                                new ShipmentLog
                                {
                                    Id = Guid.NewGuid().ToString(),
                                    Added = now,
                                    Updated = now,
                                    Date = now,
                                    Status = "Assignment",
                                    ShipmentId = shipmentId
                                }
                            },
                            DeliveryAddressId = addressId,
                            DeliveryAddress = new Address
                            {
                                Id = addressId,
                                Added = now,
                                Updated = now,
                                Line1 = invoice.ShipToName?.ZipCode == null ? invoice.Customer?.StreetAddress : invoice.ShipToName.StreetAddress,
                                ZipCodeId = invoice.ShipToName?.ZipCode == null ? invoice.Customer?.ZipCodeId : invoice.ShipToName.ZipCodeId
                            }
                        },
                        ItemId = itemId
                    });
                }

                invoice = null;
            }
            await context.SaveChangesAsync();

            return Result.Ok();
        }

        /// <summary>
        /// Same shape as the invoice mutation, with one difference: when the link already exists
        /// and shipmentDate is given, the shipment is re-dated and gets another log entry.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingAssignWorkOrderToLoad(
            long workOrderId,
            string loadId,
            string itemId,
            DateTime? shipmentDate,
            [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            // "" is mapped to null so the whole-work-order link, stored without an ItemId, is the
            // one found.
            if (itemId == "")
            {
                itemId = null;
            }

            var context = factory.CreateDbContext();

            if (String.IsNullOrEmpty(loadId))
            {
                // With no load, the shipment of this work order for the given itemId is removed.
                var existingShipment = await context
                    .WorkOrderShipments
                    .Include(s => s.Shipment)
                    .FirstOrDefaultAsync(s =>
                        s.WorkOrderId == workOrderId
                     && s.ItemId == itemId);

                if (existingShipment != null)
                {
                    context.Remove(existingShipment);
                    if (existingShipment.Shipment != null)
                    {
                        context.Remove(existingShipment.Shipment);
                    }
                }
            }
            else
            {
                // ShipToName, Customer with their zip codes, and Dates are loaded for the date
                // fallback and the address choice in the create branch.
                var workOrder = await context
                    .WorkOrder
                    .Include(r => r.ShipToName)
                    .ThenInclude(c => c.ZipCode)
                    .Include(r => r.Customer)
                    .ThenInclude(c => c.ZipCode)
                    .Include(r => r.Dates)
                    .FirstOrDefaultAsync(r => r.Id == workOrderId);


                var shipment = await context
                    .WorkOrderShipments
                    .Include(s => s.Shipment)
                    .Where(m => m.WorkOrderId == workOrderId)
                    .FirstOrDefaultAsync(m => m.ItemId == itemId);

                // Here only the link's presence is tested before its Shipment is written to.
                // Without a shipmentDate, only LoadId changes.
                if (shipment != null)
                {
                    shipment.Shipment.LoadId = loadId;
                    if (shipmentDate != null)
                    {
                        // The shipment's Date is overwritten, and the new log below is dated to
                        // the requested shipment date rather than to the current time.
                        shipment.Shipment.Date = shipmentDate.Value;
                        // The log is attached through its ShipmentId key, so the shipment's Logs
                        // collection does not have to be loaded for it to be inserted.
                        context.Add(new ShipmentLog
                        {
                            Id = Guid.NewGuid().ToString(),
                            Added = DateTime.Now,
                            Updated = DateTime.Now,
                            Date = shipmentDate.Value,
                            Status = "Assignment",
                            ShipmentId = shipment.Shipment.Id
                        });
                    }
                }
                else
                {
                    var addressId = Guid.NewGuid().ToString();
                    var shipmentId = Guid.NewGuid().ToString();

                    context.Add(new WorkOrderShipment
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        Updated = DateTime.Now,
                        WorkOrderId = workOrderId,
                        ShipmentId = shipmentId,
                        Shipment = new Shipment
                        {
                            Id = shipmentId,
                            Added = DateTime.Now,
                            Updated = DateTime.Now,
                            Date = shipmentDate ?? workOrder.Dates.FirstOrDefault()?.StartDate ?? DateTime.Now,
                            LoadId = loadId,
                            Logs = new()
                            {
                                new ShipmentLog
                                {
                                    // Unlike the rental and invoice paths, the first log is dated
                                    // to shipmentDate when one is given and to the current time
                                    // only otherwise.
                                    Id = Guid.NewGuid().ToString(),
                                    Added = DateTime.Now,
                                    Updated = DateTime.Now,
                                    Date = shipmentDate ?? DateTime.Now,
                                    Status = "Assignment",
                                    ShipmentId = shipmentId
                                }
                            },
                            DeliveryAddressId = addressId,
                            DeliveryAddress = new Address
                            {
                                Id = addressId,
                                Added = DateTime.Now,
                                Updated = DateTime.Now,
                                Line1 = workOrder.ShipToName?.ZipCode == null ? workOrder.Customer.StreetAddress : workOrder.ShipToName.StreetAddress,
                                ZipCodeId = workOrder.ShipToName?.ZipCode == null ? workOrder.Customer.ZipCodeId : workOrder.ShipToName.ZipCodeId
                            }
                        },
                        ItemId = itemId
                    });
                }
                
                workOrder = null;
            }

            // Deletes, the LoadId change, the extra log and the new graph are all committed
            // together here.
            await context.SaveChangesAsync();

            return Result.Ok();
        }

        /// <summary>
        /// Detaches a rental from a shipment. The rental's link rows for the shipment are loaded so
        /// the method can tell whether any other rental still uses it.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<Rental>> DispatchingRemoveRentalFromLoad(string rentalId, string shipmentId, [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            var shipment = await context
                .Shipments
                .Include(s => s.Rentals)
                .FirstOrDefaultAsync(s => s.Id == shipmentId);

            // When the shipment has exactly one rental link, the shipment itself is removed. With
            // two or more links, only the link whose RentalId matches is removed, and the shipment
            // stays for the remaining rentals. The count does not look at which rental the single
            // link belongs to.
            if (shipment.Rentals.Count == 1)
            {
                context.Remove(shipment);
            }
            else
            {
                context.Remove(shipment.Rentals.FirstOrDefault(r => r.RentalId == rentalId));
            }

            await context.SaveChangesAsync();

            // The query is returned without being run here, so it is executed later while the
            // field is resolved, against this same context. It reads the rental after the save,
            // with customer, shipping customer, details, logs, surcharges and the remaining
            // shipments included.
            return context
                .Rentals
                .Include(r => r.Customer).ThenInclude(c => c.ZipCode)
                .Include(r => r.Customer).ThenInclude(c => c.Locations)
                .Include(r => r.ShippingCustomer).ThenInclude(c => c.ZipCode)
                .Include(r => r.Details).ThenInclude(d => d.Item)
                .Include(r => r.Logs).ThenInclude(l => l.Item)
                .Include(r => r.Surcharges).ThenInclude(c => c.Item)
                .Include(r => r.Shipments).ThenInclude(c => c.Shipment)
                .Where(r => r.Id == rentalId);
        }

        /// <summary>
        /// Invoice counterpart of the rental removal, keyed by the numeric invoiceId and using the
        /// shipment's Invoices links.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<Invoice>> DispatchingRemoveInvoiceFromLoad(long invoiceId, string shipmentId, [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            var shipment = await context
                .Shipments
                .Include(s => s.Invoices)
                .FirstOrDefaultAsync(s => s.Id == shipmentId);

            // A single remaining invoice link removes the whole shipment. Otherwise only this
            // invoice's link goes, and the other invoices keep the shipment.
            if (shipment.Invoices.Count == 1)
            {
                context.Remove(shipment);
            }
            else
            {
                context.Remove(shipment.Invoices.FirstOrDefault(r => r.InvoiceId == invoiceId));
            }

            await context.SaveChangesAsync();

            // Returns the refreshed invoice query with customer, ship-to, details and shipments
            // included. Rental logs and surcharges have no counterpart here.
            return context
                .Invoice
                .Include(r => r.Customer).ThenInclude(c => c.ZipCode)
                .Include(r => r.Customer).ThenInclude(c => c.Locations)
                .Include(r => r.ShipToName).ThenInclude(c => c.ZipCode)
                .Include(r => r.Details).ThenInclude(d => d.Item)
                .Include(r => r.Shipments).ThenInclude(c => c.Shipment)
                .Where(r => r.Id == invoiceId);
        }

        /// <summary>
        /// Work order counterpart of the removal mutations, choosing by the shipment's WorkOrders
        /// links whether to delete the shipment or only this work order's link.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<WorkOrder>> DispatchingRemoveWorkOrderFromLoad(long workOrderId, string shipmentId, [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            var shipment = await context
                .Shipments
                .Include(s => s.WorkOrders)
                .FirstOrDefaultAsync(s => s.Id == shipmentId);

            // Exactly one work order link deletes the shipment. With more, only the link whose
            // WorkOrderId matches is removed.
            if (shipment.WorkOrders.Count == 1)
            {
                context.Remove(shipment);
            }
            else
            {
                context.Remove(shipment.WorkOrders.FirstOrDefault(r => r.WorkOrderId == workOrderId));
            }

            await context.SaveChangesAsync();

            // The returned query also includes Dates, which the invoice version leaves out, so the
            // client receives the work order's dates along with its remaining shipments.
            return context
                .WorkOrder
                .Include(r => r.Customer).ThenInclude(c => c.ZipCode)
                .Include(r => r.Customer).ThenInclude(c => c.Locations)
                .Include(r => r.ShipToName).ThenInclude(c => c.ZipCode)
                .Include(r => r.Details).ThenInclude(d => d.Item)
                .Include(r => r.Shipments).ThenInclude(c => c.Shipment)
                .Include(r => r.Dates)
                .Where(r => r.Id == workOrderId);
        }
    }
}
