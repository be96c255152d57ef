/*
 * Exposes read-only GraphQL query fields for a dispatching screen, and every field requires the
 * same authorization policy. Most fields return an unexecuted IQueryable from a repository or from
 * a freshly created CompanyDbContext, so the GraphQL pipeline can add sorting or filtering and run
 * the query later. DispatchingSearch runs raw PostgreSQL full-text queries over rentals, work
 * orders and invoices, and merges their rows into one list of SearchResult.
 * DispatchingCoordinatesForLoadAsync loads one load with its shipments' documents and addresses,
 * and turns each document into a dated Coordinates stop. It then brackets those stops with a start
 * stop and an end stop at the company's own address.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CalvaTra.Core.Modules.Sales.Dispatching.Repositories;
using CalvaTra.DataModels.Trucking;
using HotChocolate;
using HotChocolate.Types; // this is for the class decoration attribute
using CalvaTra.Core.Configuration.Database;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels.Dispatching;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Sales.Rentals.Entities;
using CalvaTra.Core.Modules.Sales.WorkOrders.Entities;
using CalvaTra.Core.Modules.Sales.Invoices.Entities;
using CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models;
using NetTopologySuite.Geometries;
using Coordinates = CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models.Coordinates;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL
{
    /// <summary>
    /// Merges these resolver methods into the root Query type instead of declaring a separate
    /// GraphQL type, so each public method becomes a top-level query field.
    /// </summary>
    [ExtendObjectType(OperationTypeNames.Query)]
    public sealed class DispatcherQueries
    {
        /// <summary>
        /// Resolves to true only once the policy has passed, and the body holds no other logic.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public bool? CanViewDispatcher()
        {
            return true;
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<Driver> DispatchingDrivers([Service] DriversRepository driversRepository)
        {
            // Returns the repository query without running it, so it executes when the GraphQL
            // layer enumerates it.
            return driversRepository.Get();
        }
        
        /// <summary>
        /// UseSorting applies the client's order-by arguments to the returned IQueryable, which
        /// works only while the repository query stays composable.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.View")]
        [UseSorting()]
        public IQueryable<Vehicle> DispatchingVehicles([Service] VehiclesRepository vehiclesRepository)
        {
            return vehiclesRepository.Get();
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<Load> DispatchingLoads([Service] IDbContextFactory<CompanyDbContext> factory, DateTime startDate, DateTime endDate)
        {
            // The context is not disposed here because the IQueryable returned below still runs
            // against it after this method returns.
            CompanyDbContext context = factory.CreateDbContext();

            // Widens both bounds to whole days. For example, a start of 14:30 becomes 00:00:00 on
            // the same day, and an end of 09:00 becomes 23:59:59 on its day.
            startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
            endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);

            // A load matches when any of its shipments falls on a day from start to end inclusive,
            // or when it has no shipments at all, so unscheduled loads are always listed. Sorting
            // by Number keeps the output order stable.
            return context.Loads.Where(l => l.Shipments.Any(s => s.Date.Date >= startDate.Date && s.Date.Date <= endDate.Date) || !l.Shipments.Any())
                                .OrderBy(l => l.Number);
        }

        /// <summary>
        /// The query is materialized into a List, so the filtering and sorting attributes work on
        /// objects in memory rather than being translated to SQL.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.View")]
        [UseFiltering]
        [UseSorting]
        public async Task<List<Load>> DispatchingSelectLoads(DateTime startDate, DateTime endDate, [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            CompanyDbContext context = factory.CreateDbContext();

            // Shipments are included so each returned load carries them. The bounds are not
            // normalized here, but comparing Date parts makes time of day irrelevant: an end of
            // 09:00 still admits a shipment at 17:00 that day.
            List<Load> result = await context.Loads.Include(l => l.Shipments)
                                                   .Where(l => l.Shipments.Any(s => s.Date.Date >= startDate.Date && s.Date.Date <= endDate.Date) || !l.Shipments.Any())
                                                   .ToListAsync();

            return result;
        }

        /// <summary>
        /// UseSorting lets the client order the pin configurations, and the whole table is returned
        /// otherwise.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.View")]
        [UseSorting()]
        public IQueryable<DispatcherPinConfiguration> DispatchingPinConfigurations([Service] IDbContextFactory<CompanyDbContext> factory)
        {
            CompanyDbContext context = factory.CreateDbContext();

            return context.DispatcherPinConfigurations;
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<DispatcherPinColor> DispatchingPinColors([Service] IDbContextFactory<CompanyDbContext> factory)
        {
            CompanyDbContext context = factory.CreateDbContext();

            // Returns the whole colour table unsorted and unfiltered.
            return context.DispatcherPinColors;
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<DispatcherPinIcon> DispatchingPinIcons([Service] IDbContextFactory<CompanyDbContext> factory)
        {
            CompanyDbContext context = factory.CreateDbContext();

            // Highest Priority first, so clients get icons in descending priority order.
            return context.DispatcherPinIcons.OrderByDescending(i => i.Priority);
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<SearchResult>> DispatchingSearch([Service] IDbContextFactory<CompanyDbContext> factory, string search, DateTime startDate, DateTime endDate, bool allTime = false,
                                                                bool includeWorkOrders = true, bool includeInvoices = true, bool includeRentals = true)
        {
            CompanyDbContext context = factory.CreateDbContext();

            // Turns free text into to_tsquery AND syntax. It trims the text, and the two replace
            // passes collapse runs of up to four spaces into one. Each remaining space then
            // becomes " & ". For example, "red  truck" becomes "red truck" and then "red & truck".
            string query = search.Trim().Replace("  ", " ").Replace("  ", " ").Replace(" ", " & ");

            // Input that is blank after trimming returns an empty list without touching the
            // database.
            if (string.IsNullOrEmpty(query)) { return new List<SearchResult>(); }

            List<SearchResult> searchResults = new();

            if (includeRentals)
            {
                // In this interpolated string, {{0}} becomes the literal {0}, which FromSqlRaw
                // binds to query as a parameter. The allTime ternaries inline either the literal
                // true or a date comparison against the rental's earliest or latest rental_dates
                // row. The three OR'd groups pair those first and last start and end dates in
                // different ways. The LEFT JOINs to details and locations can return one rental
                // several times, and LIMIT 10 counts those rows before any de-duplication.
                List<RentalEntityDTO> resultRentals = await context.RentalSearchResults.FromSqlRaw($@"
    SELECT rentals.id, rentals.number,
    CASE WHEN ST_X(locations.coordinates)::text > '' THEN customer.secondary_address ELSE ST_X(locations.coordinates)::text END AS lattitude, CASE WHEN ST_Y(locations.coordinates)::text > '' THEN customer.ship_address2 ELSE ST_Y(locations.coordinates)::text END AS longitude
    FROM rentals
    LEFT JOIN rental_details ON rental_details.rental_id = rentals.id
    LEFT JOIN item ON rental_details.item_id = item.id
    LEFT JOIN customer ON customer.id = rentals.customer_id
    LEFT JOIN name ON name.id = rentals.shipping_customer_id
    LEFT JOIN locations ON locations.name_id = name.id
    WHERE (to_tsvector((SELECT terms FROM search.item_search_terms WHERE id = item.id)) @@ to_tsquery({{0}}) 
    OR to_tsvector((SELECT terms FROM search.customer_search_terms WHERE id = customer.id)) @@ to_tsquery({{0}})
    OR to_tsvector((SELECT terms FROM search.name_search_terms WHERE id = name.id)) @@ to_tsquery({{0}})) AND
    ((
        {(allTime ? "true" : "(SELECT start_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY start_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY end_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ) OR                    
    (
        {(allTime ? "true" : "(SELECT start_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY start_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY start_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ) OR
    (
        {(allTime ? "true" : "(SELECT start_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY end_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY end_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ))  
    ORDER BY rentals.id
    LIMIT 10
                    ", query).ToListAsync();

                // Each row becomes a SearchResult with a stub Rental that carries only the Id. The
                // lattitude and longitude text is carried in the customer's SecondaryAddress and
                // ShipAddress2. Grouping by Id keeps the first row per rental, so duplicates from
                // the joins collapse and fewer than ten rentals may remain.
                searchResults.AddRange(resultRentals.Select(
                    r => new SearchResult { Rental = new CalvaTra.DataModels.Rentals.Rental { Id = r.Id, Customer = new CalvaTra.DataModels.Contacts.Customer { SecondaryAddress = r.Lattitude?.ToString(), ShipAddress2 = r.Longitude } } })
                    .GroupBy(car => car.Rental.Id)
                    .Select(g => g.First()).ToList());
            }

            if (includeWorkOrders)
            {
                // Same shape as the rental query, but over work_order, work_order_detail and
                // work_order_dates. Ship-to locations are reached through ship_to_name_id.
                List<WorkOrderEntityDTO> resultWorkOrders = await context.WorkOrderSearchResults.FromSqlRaw($@"
    SELECT work_order.id,
    CASE WHEN ST_X(locations.coordinates)::text > '' THEN customer.secondary_address ELSE ST_X(locations.coordinates)::text END AS lattitude, CASE WHEN ST_Y(locations.coordinates)::text > '' THEN customer.ship_address2 ELSE ST_Y(locations.coordinates)::text END AS longitude
    FROM work_order
    LEFT JOIN work_order_detail ON work_order_detail.id = work_order.id
    LEFT JOIN item ON work_order_detail.item_id = item.id
    LEFT JOIN customer ON customer.id = work_order.customer_id
    LEFT JOIN name ON name.id = work_order.ship_to_name_id
    LEFT JOIN locations ON locations.name_id = name.id
    WHERE (to_tsvector((SELECT terms FROM search.item_search_terms WHERE id = item.id)) @@ to_tsquery({{0}}) 
    OR to_tsvector((SELECT terms FROM search.customer_search_terms WHERE id = customer.id)) @@ to_tsquery({{0}})
    OR to_tsvector((SELECT terms FROM search.name_search_terms WHERE id = name.id)) @@ to_tsquery({{0}})) AND
    ((
        {(allTime ? "true" : "(SELECT start_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY start_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY end_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ) OR                    
    (
        {(allTime ? "true" : "(SELECT start_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY start_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY start_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ) OR
    (
        {(allTime ? "true" : "(SELECT start_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY end_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY end_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ))                    
    ORDER BY work_order.id
    LIMIT 10
                    ", query).ToListAsync();

                // Same stub mapping as rentals: only Id and the two coordinate strings are filled,
                // and grouping by WorkOrder.Id removes rows duplicated by the joins.
                searchResults.AddRange(resultWorkOrders.Select(
                    r => new SearchResult { WorkOrder = new CalvaTra.DataModels.WorkOrders.WorkOrder { Id = r.Id, Customer = new CalvaTra.DataModels.Contacts.Customer { ShipAddress2 = r.Longitude, SecondaryAddress = r.Lattitude } } })
                    .GroupBy(car => car.WorkOrder.Id)
                    .Select(g => g.First()).ToList());
            }

            if (includeInvoices)
            {
                // Same shape again over invoice, invoice_detail and invoice_dates, sharing the
                // same bound tsquery parameter.
                List<InvoiceEntityDTO> resultInvices = await context.InvoiceSearchResults.FromSqlRaw($@"
    SELECT invoice.id,
    CASE WHEN ST_X(locations.coordinates)::text > '' THEN customer.secondary_address ELSE ST_X(locations.coordinates)::text END AS lattitude, CASE WHEN ST_Y(locations.coordinates)::text > '' THEN customer.ship_address2 ELSE ST_Y(locations.coordinates)::text END AS longitude
    FROM invoice
    LEFT JOIN invoice_detail ON invoice_detail.id = invoice.id
    LEFT JOIN item ON invoice_detail.item_id = item.id
    LEFT JOIN customer ON customer.id = invoice.customer_id
    LEFT JOIN name ON name.id = invoice.ship_to_name_id
    LEFT JOIN locations ON locations.name_id = name.id
    WHERE (to_tsvector((SELECT terms FROM search.item_search_terms WHERE id = item.id)) @@ to_tsquery({{0}}) 
    OR to_tsvector((SELECT terms FROM search.customer_search_terms WHERE id = customer.id)) @@ to_tsquery({{0}})
    OR to_tsvector((SELECT terms FROM search.name_search_terms WHERE id = name.id)) @@ to_tsquery({{0}})) AND
    ((
        {(allTime ? "true" : "(SELECT start_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY start_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY end_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ) OR                    
    (
        {(allTime ? "true" : "(SELECT start_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY start_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY start_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ) OR
    (
        {(allTime ? "true" : "(SELECT start_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY end_date ASC LIMIT 1)::date >= '" + startDate.ToShortDateString() + "'")}
        AND {(allTime ? "true" : "(SELECT end_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY end_date DESC LIMIT 1)::date <= '" + endDate.ToShortDateString() + "'")}
    ))
    ORDER BY invoice.id
    LIMIT 10
                    ", query).ToListAsync();

                // The invoice stubs carry only Id and the coordinate strings, with one entry kept
                // per invoice Id.
                searchResults.AddRange(resultInvices.Select(
                    r => new SearchResult { Invoice = new CalvaTra.DataModels.Invoices.Invoice { Id = r.Id, Customer = new CalvaTra.DataModels.Contacts.Customer { ShipAddress2 = r.Longitude, SecondaryAddress = r.Lattitude } } })
                    .GroupBy(car => car.Invoice.Id)
                    .Select(g => g.First()).ToList());
            }

            // Results come back grouped as rentals, then work orders, then invoices, in the
            // ascending id order of each query. Each group holds at most ten entries, for at most
            // thirty in total.
            return searchResults;
        }

        /// <summary>
        /// Unlike the other fields, this one receives an injected CompanyDbContext rather than
        /// creating one from the factory.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<Coordinates>> DispatchingCoordinatesForLoadAsync(string loadId, [Service] CompanyDbContext context)
        {
            // FirstAsync throws InvalidOperationException when no SystemSetup row has this Id.
            // ZipCode is included because the company address string below reads City, State and
            // Id from it.
            CalvaTra.DataModels.Configurations.SystemSetup? companyRecord = await context.SystemSetup.Include(s => s.ZipCode).FirstAsync(s => s.Id == "#");

            // Each Include/ThenInclude chain loads one navigation path used by the projections
            // below. Together they load ship-to and customer locations for work orders, invoices
            // and rentals, plus each document's own Shipments and Shipment for reading a date.
            // Dropping a chain leaves that navigation unloaded when the projections read it.
            Load load = await context.Loads.Include(l => l.Shipments)
                                           .ThenInclude(s => s.WorkOrders)
                                           .ThenInclude(w => w.WorkOrder)
                                           .ThenInclude(w => w.ShipToName)
                                           .ThenInclude(c => c.Locations)
                                           .Include(l => l.Shipments)
                                           .ThenInclude(s => s.WorkOrders)
                                           .ThenInclude(w => w.WorkOrder)
                                           .ThenInclude(w => w.Customer)
                                           .ThenInclude(c => c.Locations)
                                           .Include(l => l.Shipments)
                                           .ThenInclude(s => s.Invoices)
                                           .ThenInclude(w => w.Invoice)
                                           .ThenInclude(w => w.ShipToName)
                                           .ThenInclude(c => c.Locations)
                                           .Include(l => l.Shipments)
                                           .ThenInclude(s => s.Invoices)
                                           .ThenInclude(w => w.Invoice)
                                           .ThenInclude(w => w.Customer)
                                           .ThenInclude(c => c.Locations)
                                           .Include(l => l.Shipments)
                                           .ThenInclude(s => s.WorkOrders)
                                           .ThenInclude(w => w.WorkOrder)
                                           .ThenInclude(w => w.Shipments)
                                           .ThenInclude(c => c.Shipment)
                                           .Include(l => l.Shipments)
                                           .ThenInclude(s => s.Rentals)
                                           .ThenInclude(r => r.Rental)
                                           .ThenInclude(r => r.Customer)
                                           .ThenInclude(c => c.Locations)
                                           .Include(l => l.Shipments)
                                           .ThenInclude(s => s.Rentals)
                                           .ThenInclude(r => r.Rental)
                                           .ThenInclude(r => r.ShippingCustomer)
                                           .ThenInclude(c => c.Locations)
                                           .Include(l => l.Shipments)
                                           .ThenInclude(s => s.Invoices)
                                           .ThenInclude(w => w.Invoice)
                                           .ThenInclude(w => w.Shipments)
                                           .ThenInclude(c => c.Shipment)
                                           .Include(l => l.Shipments)
                                           .ThenInclude(s => s.Rentals)
                                           .ThenInclude(w => w.Rental)
                                           .ThenInclude(w => w.Shipments)
                                           .ThenInclude(c => c.Shipment)
                                           .FirstOrDefaultAsync(l => l.Id == loadId);

            // For each work order on each shipment, the first location of ShipToName is used when
            // ShipToName is set, and the customer's first location otherwise. That location
            // supplies the point and CompleteAddress. The date comes from the work order's first
            // linked shipment, which need not be the shipment being iterated.
            List<(Point? Point, DateTime Date, string? Address)> deliveryAddresses = load.Shipments.SelectMany(s => s.WorkOrders.Select(w =>
                                        w.WorkOrder.ShipToName != null ? (w.WorkOrder.ShipToName?.Locations.FirstOrDefault()?.Coordinates, w.WorkOrder.Shipments.First().Shipment.Date,
                                                                          w.WorkOrder.ShipToName?.Locations.FirstOrDefault()?.CompleteAddress)
                                                                        : (w.WorkOrder.Customer.Locations.FirstOrDefault()?.Coordinates, w.WorkOrder.Shipments.First().Shipment.Date, w.WorkOrder.Customer.Locations.FirstOrDefault()?.CompleteAddress)))
                                                                        .ToList();
            // Same rule for invoices: the ship-to name's first location if present, else the
            // customer's, dated by the invoice's first linked shipment.
            List<(Point? Point, DateTime Date, string? Address)> invoiceCoordinates = load.Shipments.SelectMany(s => s.Invoices.Select(w =>
                                        w.Invoice.ShipToName != null ? (w.Invoice.ShipToName?.Locations.FirstOrDefault()?.Coordinates, w.Invoice.Shipments.First().Shipment.Date, w.Invoice.ShipToName?.Locations.FirstOrDefault()?.CompleteAddress)
                                                                     : (w.Invoice.Customer.Locations.FirstOrDefault()?.Coordinates, w.Invoice.Shipments.First().Shipment.Date, w.Invoice.Customer.Locations.FirstOrDefault()?.CompleteAddress))).ToList();
            // For rentals, ShippingCustomer plays the ship-to role and falls back to Customer; the
            // date again comes from the rental's first linked shipment.
            List<(Point? Point, DateTime Date, string? Address)> rentalCoordinates = load.Shipments.SelectMany(s => s.Rentals.Select(w =>
                                        w.Rental.ShippingCustomer != null ? (w.Rental.ShippingCustomer?.Locations.FirstOrDefault()?.Coordinates, w.Rental.Shipments.First().Shipment.Date, w.Rental.ShippingCustomer?.Locations.FirstOrDefault()?.CompleteAddress)
                                                                          : (w.Rental.Customer.Locations.FirstOrDefault()?.Coordinates, w.Rental.Shipments.First().Shipment.Date, w.Rental.Customer.Locations.FirstOrDefault()?.CompleteAddress))).ToList();

            // Field202 and Field203 are parsed with double.Parse under the current culture, and
            // the results are used as the start and end stop positions.
            double latitude = double.Parse(companyRecord.Field202.ToString() ?? "0");
            double longitude = double.Parse(companyRecord.Field203.ToString() ?? "0");

            // Stops are appended as work orders, then invoices, then rentals; the final sort below
            // decides their order.
            List<Coordinates> coordinates = new();

            // A stop with no location or no point gets 0 for both values, but keeps its date and
            // address.
            coordinates.AddRange(deliveryAddresses.Select(c => new Coordinates(c.Point?.Coordinate.X ?? 0, c.Point?.Coordinate.Y ?? 0, c.Date, c.Address)));
            coordinates.AddRange(invoiceCoordinates.Select(c => new Coordinates(c.Point?.Coordinate.X ?? 0, c.Point?.Coordinate.Y ?? 0, c.Date, c.Address)));
            coordinates.AddRange(rentalCoordinates.Select(c => new Coordinates(c.Point?.Coordinate.X ?? 0, c.Point?.Coordinate.Y ?? 0, c.Date, c.Address)));

            CalvaTra.DataModels.Contacts.ZipCode zipCode = companyRecord.ZipCode;
            // Builds "street City, State Id", using the zip code's Id as the postal code text
            // after the state.
            string? address = companyRecord?.StreetAddress + " " + zipCode.City + ", " + zipCode.State + " " + zipCode.Id;

            // The start stop is dated at midnight of the earliest stop's day. Min needs at least
            // one stop, so a load with no work orders, invoices or rentals throws
            // InvalidOperationException here.
            List<Coordinates> coords = new()
            {
                new Coordinates(latitude, longitude, coordinates.Min(c => c.Date.Date), address)
            };
            // Document stops are inserted after the start stop, which matters for ties because the
            // sort below is stable.
            coords.AddRange(coordinates);
            // The end stop is dated at 23:59 of the latest stop's day. For example, stops at 10:00
            // on one day and 08:00 the next give a start at 00:00 on the first day and an end at
            // 23:59 on the second.
            coords.Add(new Coordinates(latitude, longitude, coordinates.Max(c => c.Date.Date.AddHours(23).AddMinutes(59)), address));

            // OrderBy is a stable sort, so a document stop at exactly midnight of the first day
            // still follows the start stop, which was added first.
            return coords.OrderBy(c => c.Date).ToList();
        }
    }
}
