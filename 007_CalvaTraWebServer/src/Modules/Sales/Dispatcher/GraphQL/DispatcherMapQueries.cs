/*
 * Builds dispatcher map pins for a date range by loading invoices, work orders and rentals in
 * parallel, turning each record into an address entry with coordinates, shipments and pin details,
 * and then merging the entries into map points. Pin configurations are loaded once per call and
 * shared read-only by the three loaders. Entries gather in a concurrent bag, which is read only
 * after every loader has finished. They are grouped first by street address and zip code, then by
 * coordinates rounded to four decimals, so several addresses at one spot share a single pin whose
 * look comes from the highest-priority pin details.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL
{
    [ExtendObjectType("Query")]
    public sealed class DispatcherMapQueries
    {
        /// <summary>
        /// A false include flag skips that source's query entirely. The mode "both" disables the
        /// pickup/delivery type filter, and the date range is compared on calendar dates only, so
        /// the time parts of startDate and endDate are ignored.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<IEnumerable<PointOfInterest>> DispatchingPointsOfInterest([Service] IDbContextFactory<CompanyDbContext> factory, [Service] UserManager<User> userManager, ClaimsPrincipal claimsPrincipal, DateTime startDate, DateTime endDate, string mode, bool includeRentals = true, bool includeInvoices = true, bool includeWorkOrders = true)
        {
            var user = await userManager.GetUserAsync(claimsPrincipal);
            // Loads the global pin configurations (null or empty UserId) together with the current
            // user's own, keyed by Type. Indexing the lookup with a key that has no rows gives an
            // empty sequence rather than an exception, so a source without configurations still
            // produces pins.
            var configs = (await factory.CreateDbContext().DispatcherPinConfigurations.Where(c => string.IsNullOrEmpty(c.UserId) || c.UserId == user.Id)
                .Include(c => c.Color)
                .Include(c => c.Icon)
                .ToListAsync()).ToLookup(c => c.Type);

            var random = new Random();
            // Any mode other than "pickups" or "deliveries" maps to an empty type. With "both" the
            // type is never checked. With any other unknown mode, only dates whose Type is the
            // empty string can match.
            var type = mode switch
            {
                "pickups" => "Pickup",
                "deliveries" => "Delivery",
                _ => ""
            };

            // A concurrent bag is used because up to three tasks add to it at the same time.
            var addresses = new ConcurrentBag<AddressGrouping>();

            // Each task creates its own DbContext from the factory, because a single EF Core
            // context cannot run queries concurrently.
            var tasks = new List<Task>();

            if (includeInvoices)
            {
                tasks.Add(Task.Run(async () =>
                {
                    // A record matches when one of its dates, of the chosen type, overlaps the
                    // range in one of three ways: it starts inside the range, it ends inside it,
                    // or it spans the whole range. For a range of the 5th to the 10th, a date
                    // running from the 3rd to the 12th matches through the third clause, while one
                    // from the 1st to the 4th matches none.
                    var invoices = await factory.CreateDbContext().Invoice.AsNoTracking()
                            .Include(i => i.Dates)
                            .Include(i => i.Shipments)
                                .ThenInclude(s => s.Shipment)
                            .Include(i => i.ShipToName)
                                .ThenInclude(n => n.ZipCode)
                            .Include(i => i.ShipToName.Locations)
                            .Include(i => i.Customer)
                                .ThenInclude(c => c.ZipCode)
                            .Include(i => i.Customer)
                                .Include(u => u.Customer.Locations)
                            .Where(i => i.Dates.Where(d => mode == "both" || d.Type == type).Any(r => r.StartDate.Date >= startDate.Date && r.StartDate.Date <= endDate.Date
                            || r.EndDate.Date <= endDate.Date && r.EndDate.Date >= startDate.Date
                            || r.StartDate.Date <= startDate.Date && r.EndDate.Date >= endDate.Date
                        )).ToListAsync();

                    foreach (var i in invoices)
                    {
                        // A record with no shipments gets one in-memory shipment with a random Id
                        // and no Shipment assigned here. The record still yields one pin detail
                        // and appears on the map.
                        if (i.Shipments.Count == 0)
                            i.Shipments = new List<InvoiceShipment>()
                            {
                                new InvoiceShipment()
                                {
                                    Id = random.Next().ToString(),
                                    Invoice = i,
                                    InvoiceId = i.Id
                                }
                            };
                        var pinDetails = i.Shipments.Select(s => Helpers.GetInvoicePinDetails(i, s.Shipment, configs["invoices"].ToList())).ToList();
                        // If ShipToName is null or its Locations is null, the customer's first
                        // location is used. A missing location leaves the coordinates at 0, 0.
                        var location = i.ShipToName?.Locations == null ? i.Customer.Locations.FirstOrDefault() : i.ShipToName.Locations.FirstOrDefault();

                        // The Y coordinate becomes longitude and X becomes latitude. The street
                        // address and zip code tuple comes from the ship-to name when it has a zip
                        // code, otherwise from the customer, and it is the key for the first
                        // grouping below.
                        addresses.Add(new AddressGrouping
                        {
                            Longitude = location?.Coordinates.Y ?? 0D,
                            Latitude = location?.Coordinates.X ?? 0D,
                            Address = i.ShipToName?.ZipCode == null ? (i.Customer?.StreetAddress, i.Customer?.ZipCode) : (i.ShipToName.StreetAddress, i.ShipToName.ZipCode),
                            TransactionShipments = new List<ITransactionShipment>(i.Shipments),
                            PinDetails = pinDetails
                        });
                    }
                }));
            }

            if (includeWorkOrders)
            {
                tasks.Add(Task.Run(async () =>
                {
                    var workOrders = await factory.CreateDbContext().WorkOrder.AsNoTracking()
                            .Include(w => w.Dates)
                            .Include(w => w.Shipments)
                                .ThenInclude(s => s.Shipment)
                            .Include(w => w.ShipToName)
                                .ThenInclude(n => n.ZipCode)
                            .Include(w => w.ShipToName.Locations)
                            .Include(w => w.Customer)
                                .ThenInclude(c => c.ZipCode)
                            .Include(w => w.Customer)
                                .Include(u => u.Customer.Locations)
                            .Where(w => w.Dates.Where(d => mode == "both" || d.Type == type).Any(r => r.StartDate.Date >= startDate.Date && r.StartDate.Date <= endDate.Date
                            || r.EndDate.Date <= endDate.Date && r.EndDate.Date >= startDate.Date
                            || r.StartDate.Date <= startDate.Date && r.EndDate.Date >= endDate.Date
                        )).ToListAsync();

                    foreach (var w in workOrders)
                    {
                        // Same placeholder-shipment rule as for invoices, so a work order without
                        // shipments still yields one pin detail.
                        if (w.Shipments.Count == 0)
                            w.Shipments = new List<WorkOrderShipment>()
                            {
                                new WorkOrderShipment()
                                {
                                    Id = random.Next().ToString(),
                                    WorkOrder = w,
                                    WorkOrderId = w.Id
                                }
                            };
                        var pinDetails = w.Shipments.Select(s => Helpers.GetWorkOrderPinDetails(w, s.Shipment, configs["work_orders"].ToList())).ToList();
                        // Falls back to the customer's first location when the ship-to name or its
                        // location list is absent.
                        var location = w.ShipToName?.Locations == null ? w.Customer.Locations.FirstOrDefault() : w.ShipToName.Locations.FirstOrDefault();

                        addresses.Add(new AddressGrouping
                        {
                            Longitude = location?.Coordinates?.Y ?? 0D,
                            Latitude = location?.Coordinates?.X ?? 0D,
                            Address = w.ShipToName?.ZipCode == null ? (w.Customer?.StreetAddress, w.Customer?.ZipCode) : (w.ShipToName.StreetAddress, w.ShipToName.ZipCode),
                            TransactionShipments = new List<ITransactionShipment>(w.Shipments),
                            PinDetails = pinDetails
                        });
                    }
                }));
            }

            if (includeRentals)
            {
                tasks.Add(Task.Run(async () =>
                {
                    // Rentals use ShippingCustomer where the other sources use ShipToName. The
                    // date overlap rule is the same.
                    var rentals = await factory.CreateDbContext().Rentals.AsNoTracking()
                            .Include(r => r.Dates)
                            .Include(r => r.Shipments)
                                .ThenInclude(s => s.Shipment)
                            .Include(r => r.ShippingCustomer)
                                .ThenInclude(n => n.ZipCode)
                            .Include(r => r.ShippingCustomer.Locations)
                            .Include(r => r.Customer)
                                .ThenInclude(c => c.ZipCode)
                            .Include(r => r.Customer)
                                .Include(u => u.Customer.Locations)
                            .Where(r => r.Dates.Where(d => mode == "both" || d.Type == type).Any(d => d.StartDate.Date >= startDate.Date && d.StartDate.Date <= endDate.Date
                            || d.EndDate.Date <= endDate.Date && d.EndDate.Date >= startDate.Date
                            || d.StartDate.Date <= startDate.Date && d.EndDate.Date >= endDate.Date
                        )).ToListAsync();

                    foreach (var r in rentals)
                    {
                        if (r.Shipments.Count == 0)
                            r.Shipments = new List<RentalShipment>()
                            {
                                new RentalShipment()
                                {
                                    Id = random.Next().ToString(),
                                    Rental = r,
                                    RentalId = r.Id
                                }
                            };
                        // The shipping customer's first location is used when its list exists,
                        // otherwise the customer's first location.
                        var location = r.ShippingCustomer?.Locations == null ? r.Customer.Locations.FirstOrDefault() : r.ShippingCustomer.Locations.FirstOrDefault();

                        addresses.Add(new AddressGrouping
                        {
                            Longitude = location?.Coordinates.Y ?? 0D,
                            Latitude = location?.Coordinates.X ?? 0D,
                            Address = r.ShippingCustomer?.ZipCode == null ? (r.Customer?.StreetAddress, r.Customer?.ZipCode) : (r.ShippingCustomer.StreetAddress, r.ShippingCustomer.ZipCode),
                            TransactionShipments = new List<ITransactionShipment>(r.Shipments),
                            PinDetails = r.Shipments.Select(s => Helpers.GetRentalPinDetails(r, s.Shipment, configs["rentals"].ToList())).ToList()
                        });
                    }
                }));
            }

            // Waiting here keeps the bag from being read while tasks still add to it. An exception
            // thrown in any task is rethrown at this await.
            await Task.WhenAll(tasks);

            // First grouping: entries with equal street address and zip code are merged, whatever
            // source they came from.
            return addresses.ToList().GroupBy(a => a.Address).Select(g =>
             {
                 // The group's coordinates are taken from its first entry. Other entries at the
                 // same address may carry different coordinates, and those are not used.
                 var latitude = g.FirstOrDefault()?.Latitude ?? 0D;
                 var longitude = g.FirstOrDefault()?.Longitude ?? 0D;

                 var transactionShipments = new List<ITransactionShipment>();
                 var pinDetails = new List<PinDetailsDTO>();

                 g.ToList().ForEach(a =>
                 {
                     transactionShipments.AddRange(a.TransactionShipments);
                     pinDetails.AddRange(a.PinDetails);
                 });

                 return new PointOfInterestAddress
                 {
                     Latitude = latitude,
                     Longitude = longitude,
                     StreetAddress = g.Key.Item1,
                     ZipCode = g.Key.Item2,
                     TransactionShipments = transactionShipments,
                     PinDetails = pinDetails
                 };
             }).GroupBy(a => new { Latitude = Math.Round(a.Latitude, 4), Longitude = Math.Round(a.Longitude, 4) }).Select(g =>
              {
                  var addresses = g.ToList();
                  var pinDetails = addresses.SelectMany(a => a.PinDetails);
                  // The pin takes the color of the detail with the lowest ColorPriority among
                  // those that have a color. Icon and opacity are chosen the same way from their
                  // own priorities, and each stays null when no detail supplies it.
                  var color = pinDetails.Where(p => p.Color != null).OrderBy(p => p.ColorPriority).FirstOrDefault()?.Color.Color;
                  var icon = pinDetails.Where(p => p.Icon != null).OrderBy(p => p.IconPriority).FirstOrDefault()?.Icon.Icon;
                  var opacity = pinDetails.Where(p => p.Opacity.HasValue).OrderBy(p => p.OpacityPriority).FirstOrDefault()?.Opacity;

                  // The returned sequence is a deferred LINQ query, so the grouping runs when the
                  // caller enumerates it.
                  return new PointOfInterest
                  {
                      Latitude = g.Key.Latitude,
                      Longitude = g.Key.Longitude,
                      Addresses = addresses,
                      PinColor = color,
                      PinIcon = icon,
                      PinOpacity = opacity
                  };
              });
        }
    }
}
