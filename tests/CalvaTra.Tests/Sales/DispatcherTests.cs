/*
 * Drives the dispatching GraphQL API as a company admin and checks the effects, partly through the
 * answers and partly by reading the company database directly. Orders, drivers, items, locations
 * and setup rows are written straight to the database with fresh random ids, while loads are
 * created through the API. The fresh ids keep tests that share the one company apart. Tests that
 * query by date pick a random far-future day for the same reason. The scenarios cover drivers,
 * load status logs, assigning orders to loads and taking them off, map pins, search, a load's
 * route and dashboard counts.
 */
using System.Text.Json;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.DataModels.Trucking;
using CalvaTra.DataModels.Items;
using Microsoft.EntityFrameworkCore;
using Point = NetTopologySuite.Geometries.Point;

namespace CalvaTra.Tests.Sales;

[Collection("app")]
public class DispatcherTests(AppFixture app)
{
    /// <summary>
    /// Signs in as admin on every call, fails the test if the answer carries errors, and returns
    /// only the data object.
    /// </summary>
    private async Task<JsonElement> RunAsync(string query, object variables = null)
    {
        var (token, company) = await SalesTestData.AdminAsync(app);
        return SalesTestData.Data(await app.GraphQLAsync(query, variables, token, company));
    }

    /// <summary>
    /// Creates a load through the API and returns its id; the number field is requested but unused.
    /// </summary>
    private async Task<string> LoadAsync() =>
        (await RunAsync("mutation { dispatchingLoadAdd { id number } }")).GetProperty("dispatchingLoadAdd").GetProperty("id").GetString();

    [Fact]
    public async Task DriversAreAddedRenamedListedAndDeleted()
    {
        var id = (await RunAsync("mutation { dispatchingDriverAdd { id name } }")).GetProperty("dispatchingDriverAdd").GetProperty("id").GetString();
        await RunAsync("mutation($id: String!) { dispatchingDriverUpdate(id: $id, name: \"Dana\") { name } }", new { id });

        // canViewDispatcher and dispatchingVehicles are requested too, so they must also resolve
        // without errors.
        var drivers = (await RunAsync("{ canViewDispatcher dispatchingDrivers { id name } dispatchingVehicles { id } }")).GetProperty("dispatchingDrivers");
        Assert.Contains(drivers.EnumerateArray(), d => d.GetProperty("id").GetString() == id && d.GetProperty("name").GetString() == "Dana");

        Assert.True((await RunAsync("mutation($id: String!) { dispatchingDriverDelete(id: $id) { success } }", new { id })).GetProperty("dispatchingDriverDelete").GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task LoadStatusChangesAndDriverAssignmentsAreLogged()
    {
        var loadId = await LoadAsync();
        // The driver is written to the database directly rather than through dispatchingDriverAdd.
        var driverId = SalesTestData.NewId();
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            db.Drivers.Add(new Driver { Id = driverId, Name = "Lee", Notes = "" });
            await db.SaveChangesAsync();
        }

        var logs = (await RunAsync("mutation($l: String!) { dispatchingLoadStatusUpdate(loadId: $l, status: \"Loaded\") { logs { status } } }", new { l = loadId }))
            .GetProperty("dispatchingLoadStatusUpdate").GetProperty("logs");
        Assert.Equal("Loaded", Assert.Single(logs.EnumerateArray()).GetProperty("status").GetString());
        // Clearing the status is expected to add no log entry, because after the assignment only
        // DriverAssigned and Loaded remain.
        await RunAsync("mutation($l: String!) { dispatchingLoadStatusUpdate(loadId: $l, status: \"\") { id } }", new { l = loadId });
        // The mutation returns a list, and the first entry is the assigned load.
        var assigned = (await RunAsync("mutation($l: String!, $d: String!) { dispatchingLoadAssignDriver(loadId: $l, driverId: $d) { driver { name } logs { status } } }", new { l = loadId, d = driverId }))
            .GetProperty("dispatchingLoadAssignDriver")[0];

        Assert.Equal("Lee", assigned.GetProperty("driver").GetProperty("name").GetString());
        // The log statuses are sorted before comparing, so only which ones exist is checked, not
        // their order.
        Assert.Equal(new[] { "DriverAssigned", "Loaded" }, assigned.GetProperty("logs").EnumerateArray().Select(l => l.GetProperty("status").GetString()).Order());
        // The fresh load is expected in the list even for a fixed past day.
        var loads = (await RunAsync("query($s: DateTime!) { dispatchingLoads(startDate: $s, endDate: $s) { id truck { id } shipments { id } } }", new { s = "2024-01-01T00:00:00Z" })).GetProperty("dispatchingLoads");
        Assert.Contains(loads.EnumerateArray(), l => l.GetProperty("id").GetString() == loadId);

        Assert.True((await RunAsync("mutation($l: String!) { dispatchingLoadDelete(loadId: $l) { success } }", new { l = loadId })).GetProperty("dispatchingLoadDelete").GetProperty("success").GetBoolean());
        await using var check = await SalesTestData.ContextAsync(app);
        // Deleting the load must also remove its log rows.
        Assert.False(await check.LoadLogs.AnyAsync(l => l.LoadId == loadId));
    }

    /// <summary>
    /// A rental, an invoice and a work order of one customer, delivered to a ship-to name.
    /// </summary>
    private async Task<(string Rental, long Invoice, long WorkOrder)> OrdersAsync(DateTime date)
    {
        // Fresh ids for every record keep repeated runs and other tests against the same company
        // from colliding.
        var (customer, name, rental, zip) = (SalesTestData.NewId(), SalesTestData.NewId(), SalesTestData.NewId(), SalesTestData.NewId());
        var (invoice, workOrder) = (SalesTestData.NewNumber(), SalesTestData.NewNumber());
        await using var db = await SalesTestData.ContextAsync(app);
        // Customer and ship-to name share the zip code but have different streets, which lets
        // later checks tell which address a shipment used.
        db.ZipCode.Add(new ZipCode { Id = zip, City = "Madison", State = "WI" });
        db.Customer.Add(new Customer { Id = customer, Name = "Builder", StreetAddress = "1 Yard Rd", ZipCodeId = zip });
        db.Name.Add(new Name { Id = name, FullName = "Site", StreetAddress = "9 Site Ln", ZipCodeId = zip });
        // The rental and invoice both point at the ship-to name and carry a Delivery date, while
        // the work order names only the customer and carries a Pickup date, all on the given day.
        db.Rentals.Add(new Rental
        {
            Id = rental, Number = SalesTestData.NewNumber(), CustomerId = customer, ShippingCustomerId = name,
            Dates = new List<RentalDate> { new() { Id = SalesTestData.NewId(), Type = "Delivery", StartDate = date, EndDate = date } }
        });
        db.Invoice.Add(new Invoice { Id = invoice, Date = date, CustomerId = customer, ShipToNameId = name,
            Dates = new List<InvoiceDate> { new() { Id = SalesTestData.NewId(), Type = "Delivery", StartDate = date, EndDate = date } } });
        db.WorkOrder.Add(new WorkOrder { Id = workOrder, Date = date, CustomerId = customer,
            Dates = new List<WorkOrderDate> { new() { Id = SalesTestData.NewId(), Type = "Pickup", StartDate = date, EndDate = date } } });
        await db.SaveChangesAsync();
        return (rental, invoice, workOrder);
    }

    [Fact]
    public async Task ARentalIsShippedOnALoadMovedToAnotherAndUnassignedWithAnEmptyLoad()
    {
        var (rental, _, _) = await OrdersAsync(DateTime.Today);
        var (first, second) = (await LoadAsync(), await LoadAsync());
        // An empty itemId ships the whole order, and shipmentDate is left null.
        const string assign = "mutation($r: String!, $l: String!) { dispatchingAssignRentalToLoad(rentalId: $r, loadId: $l, itemId: \"\", shipmentDate: null) { success } }";

        await RunAsync(assign, new { r = rental, l = first });
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            var link = await db.RentalShipments.Include(s => s.Shipment).ThenInclude(s => s.Logs).Include(s => s.Shipment.DeliveryAddress).SingleAsync(s => s.RentalId == rental);
            Assert.Equal(first, link.Shipment.LoadId);
            // The shipment date is expected to be today, which here is also the rental's delivery
            // date.
            Assert.Equal(DateTime.Today, link.Shipment.Date);
            Assert.Equal("Assignment", Assert.Single(link.Shipment.Logs).Status);
            // The delivery address comes from the ship-to name's street, not the customer's 1 Yard
            // Rd.
            Assert.Equal("9 Site Ln", link.Shipment.DeliveryAddress.Line1);
        }

        // Assigning to a second load moves the one existing shipment; SingleAsync below fails if a
        // second link was made.
        await RunAsync(assign, new { r = rental, l = second });
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            Assert.Equal(second, (await db.RentalShipments.Include(s => s.Shipment).SingleAsync(s => s.RentalId == rental)).Shipment.LoadId);
        }

        // An empty load id unassigns the rental.
        Assert.True((await RunAsync(assign, new { r = rental, l = "" })).GetProperty("dispatchingAssignRentalToLoad").GetProperty("success").GetBoolean());
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            Assert.False(await db.RentalShipments.AnyAsync(s => s.RentalId == rental));
            // The shipment on the second load is deleted together with its link.
            Assert.False(await db.Shipments.AnyAsync(s => s.LoadId == second));
        }
        // An empty rental id makes the mutation report failure instead of succeeding.
        Assert.False((await RunAsync(assign, new { r = "", l = first })).GetProperty("dispatchingAssignRentalToLoad").GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task InvoicesAndWorkOrdersAreAssignedToALoadAndRemovedFromIt()
    {
        var (_, invoice, workOrder) = await OrdersAsync(DateTime.Today);
        var load = await LoadAsync();
        // Aliases a and b let both assignments run in one request.
        await RunAsync("mutation($i: Long!, $w: Long!, $l: String!) { a: dispatchingAssignInvoiceToLoad(invoiceId: $i, loadId: $l, itemId: \"\", shipmentDate: null) { success } b: dispatchingAssignWorkOrderToLoad(workOrderId: $w, loadId: $l, itemId: \"\", shipmentDate: null) { success } }",
            new { i = invoice, w = workOrder, l = load });

        // Only work-order shipments expose salesTransaction through the inline fragment, so
        // TryGetProperty skips the invoice entries.
        var shipments = (await RunAsync("query($s: DateTime!) { dispatchingLoads(startDate: $s, endDate: $s) { id shipments { id logs { status } transactionShipments { id ... on WorkOrderShipment { salesTransaction { id } } } } } }", new { s = DateTime.Today.ToString("yyyy-MM-ddT00:00:00Z") }))
            .GetProperty("dispatchingLoads").EnumerateArray().Single(l => l.GetProperty("id").GetString() == load).GetProperty("shipments");
        // The invoice and the work order each get their own shipment on the load.
        Assert.Equal(2, shipments.GetArrayLength());
        Assert.Contains(shipments.EnumerateArray(), s => s.GetProperty("transactionShipments").EnumerateArray().Any(t => t.TryGetProperty("salesTransaction", out var w) && w.GetProperty("id").GetInt64() == workOrder));

        await using var db = await SalesTestData.ContextAsync(app);
        var invoiceShipment = (await db.InvoiceShipments.SingleAsync(s => s.InvoiceId == invoice)).ShipmentId;
        var workOrderShipment = (await db.WorkOrderShipments.SingleAsync(s => s.WorkOrderId == workOrder)).ShipmentId;
        // @is escapes the C# keyword so the anonymous property is named is, matching the $is
        // variable.
        await RunAsync("mutation($i: Long!, $is: String!, $w: Long!, $ws: String!) { a: dispatchingRemoveInvoiceFromLoad(invoiceId: $i, shipmentId: $is) { id } b: dispatchingRemoveWorkOrderFromLoad(workOrderId: $w, shipmentId: $ws) { id } }",
            new { i = invoice, @is = invoiceShipment, w = workOrder, ws = workOrderShipment });
        // Removing an order from a load deletes both the shipment and the order's link row.
        Assert.False(await db.Shipments.AnyAsync(s => s.Id == invoiceShipment || s.Id == workOrderShipment));
        Assert.False(await db.InvoiceShipments.AnyAsync(s => s.InvoiceId == invoice) || await db.WorkOrderShipments.AnyAsync(s => s.WorkOrderId == workOrder));

        // Each item ships on its own; an empty load removes only the named item's shipment.
        var (kept, removed) = (SalesTestData.NewId(), SalesTestData.NewId());
        db.Item.AddRange(new Item { Id = kept, Description = "Saw" }, new Item { Id = removed, Description = "Drill" });
        await db.SaveChangesAsync();
        const string items = "mutation($i: Long!, $w: Long!, $l: String!, $t: String!) { a: dispatchingAssignInvoiceToLoad(invoiceId: $i, loadId: $l, itemId: $t, shipmentDate: null) { success } b: dispatchingAssignWorkOrderToLoad(workOrderId: $w, loadId: $l, itemId: $t, shipmentDate: null) { success } }";
        // Assigning each item separately makes one shipment per item for both the invoice and the
        // work order.
        foreach (var item in new[] { kept, removed })
            await RunAsync(items, new { i = invoice, w = workOrder, l = load, t = item });
        // The empty load together with the removed item's id takes off only that item's shipment
        // from each order.
        await RunAsync(items, new { i = invoice, w = workOrder, l = "", t = removed });
        // AsNoTracking reads the row from the database rather than reusing an entity this context
        // already tracks, which could hold stale values.
        Assert.Equal(kept, (await db.InvoiceShipments.AsNoTracking().SingleAsync(s => s.InvoiceId == invoice)).ItemId);
        Assert.Equal(kept, (await db.WorkOrderShipments.AsNoTracking().SingleAsync(s => s.WorkOrderId == workOrder)).ItemId);
        // Two shipments stay on the load, one for the invoice and one for the work order, each for
        // the kept item.
        Assert.Equal(2, await db.Shipments.CountAsync(s => s.LoadId == load));
    }

    /// <summary>
    /// Puts the ship-to name of the orders at the given position.
    /// </summary>
    private async Task<string> LocateShipToAsync(string rental, double latitude, double longitude)
    {
        await using var db = await SalesTestData.ContextAsync(app);
        // The rental's ShippingCustomerId is the ship-to name that OrdersAsync shared across the
        // orders.
        var name = (await db.Rentals.SingleAsync(r => r.Id == rental)).ShippingCustomerId;
        db.Locations.Add(new Location { Id = SalesTestData.NewId(), NameId = name, CompleteAddress = "9 Site Ln", Coordinates = new Point(latitude, longitude) });
        await db.SaveChangesAsync();
        return name;
    }

    [Fact]
    public async Task OrdersAtOneAddressShareAMapPinWithTheConfiguredColour()
    {
        // A random day up to 2999 days after 2040-01-01 keeps other runs' orders off the queried
        // date.
        var date = new DateTime(2040, 1, 1).AddDays(Random.Shared.Next(3000));
        var (rental, _, _) = await OrdersAsync(date);
        await LocateShipToAsync(rental, 43.1, -89.4);
        var colour = SalesTestData.NewId();
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            db.DispatcherPinColors.Add(new DispatcherPinColor { Id = colour });
            // The configuration ties the new colour to the rentals type.
            db.DispatcherPinConfigurations.Add(new DispatcherPinConfiguration { Id = SalesTestData.NewId(), Type = "rentals", ColorId = colour });
            await db.SaveChangesAsync();
        }

        var points = (await RunAsync("query($d: DateTime!) { dispatchingPointsOfInterest(startDate: $d, endDate: $d, mode: \"both\") { latitude longitude pinColor { id } addresses { streetAddress transactionShipments { id } } } }",
            new { d = date.ToString("yyyy-MM-ddT00:00:00Z") })).GetProperty("dispatchingPointsOfInterest");

        // The site is picked by the latitude 43.1 passed to LocateShipToAsync.
        var site = Assert.Single(points.EnumerateArray(), p => p.GetProperty("latitude").GetDouble() == 43.1);
        Assert.All(site.GetProperty("addresses").EnumerateArray(), a => Assert.Equal("9 Site Ln", a.GetProperty("streetAddress").GetString()));
        // Two order shipments are expected across the site's addresses, matching the rental and
        // the invoice, which both name the ship-to.
        Assert.Equal(2, site.GetProperty("addresses").EnumerateArray().Sum(a => a.GetProperty("transactionShipments").GetArrayLength()));
        // Some points may carry a null pinColor, so its kind is checked before reading the id.
        Assert.Contains(points.EnumerateArray(), p => p.GetProperty("pinColor").ValueKind == JsonValueKind.Object && p.GetProperty("pinColor").GetProperty("id").GetString() == colour);
    }

    [Fact]
    public async Task SearchFindsOrdersByTheirItemsTermsWithinTheDates()
    {
        var date = new DateTime(2050, 1, 1).AddDays(Random.Shared.Next(3000));
        var (rental, _, _) = await OrdersAsync(date);
        var word = "crane" + SalesTestData.NewId();
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            var item = SalesTestData.NewId();
            // The running program indexes the item too, from its description.
            db.Item.Add(new Item { Id = item, Description = word + " tower" });
            db.RentalDetails.Add(new RentalDetail { Id = SalesTestData.NewId(), RentalId = rental, ItemId = item, Quantity = 1, Price = 1, ListPrice = 1, ExtendedPrice = 1 });
            // ExecuteSqlAsync turns the interpolated values into query parameters.
            await db.Database.ExecuteSqlAsync($"INSERT INTO search.item_search_terms (id, terms) VALUES ({item}, {word + " tower"})");
            await db.SaveChangesAsync();
        }
        const string search = "query($s: String!, $from: DateTime!, $to: DateTime!) { dispatchingSearch(search: $s, startDate: $from, endDate: $to, includeWorkOrders: false, includeInvoices: false) { rental { id } } }";

        // The search text holds two spaces before "tower", yet is expected to match the
        // single-spaced terms within a window of one day either side.
        var within = (await RunAsync(search, new { s = word + "  tower", from = date.AddDays(-1).ToString("yyyy-MM-ddT00:00:00Z"), to = date.AddDays(1).ToString("yyyy-MM-ddT00:00:00Z") })).GetProperty("dispatchingSearch");
        // The same word searched over days two to three after the order date must find nothing.
        var outside = (await RunAsync(search, new { s = word, from = date.AddDays(2).ToString("yyyy-MM-ddT00:00:00Z"), to = date.AddDays(3).ToString("yyyy-MM-ddT00:00:00Z") })).GetProperty("dispatchingSearch");

        Assert.Equal(rental, Assert.Single(within.EnumerateArray()).GetProperty("rental").GetProperty("id").GetString());
        Assert.Empty(outside.EnumerateArray());
    }

    [Fact]
    public async Task ALoadsRouteStartsAndEndsAtTheCompany()
    {
        var (rental, _, _) = await OrdersAsync(DateTime.Today);
        await LocateShipToAsync(rental, 43.1, -89.4);
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            var zip = SalesTestData.NewId();
            db.ZipCode.Add(new ZipCode { Id = zip, City = "Madison", State = "WI" });
            // The setup row with Id "#" gets the company street, zip, and Field202 and Field203,
            // which are set to 43 and -89.
            var setup = await db.SystemSetup.SingleAsync(s => s.Id == "#");
            (setup.StreetAddress, setup.ZipCodeId, setup.Field202, setup.Field203) = ("1 Main St", zip, 43m, -89m);
            await db.SaveChangesAsync();
        }
        var load = await LoadAsync();
        await RunAsync("mutation($r: String!, $l: String!) { dispatchingAssignRentalToLoad(rentalId: $r, loadId: $l, itemId: \"\", shipmentDate: null) { success } }", new { r = rental, l = load });

        var stops = (await RunAsync("query($l: String!) { dispatchingCoordinatesForLoad(loadId: $l) { latitude longitude address } }", new { l = load })).GetProperty("dispatchingCoordinatesForLoad");

        // The route is company, site, company: 43.0 matches the value written to Field202, and
        // 43.1 is the ship-to location.
        Assert.Equal(new[] { 43.0, 43.1, 43.0 }, stops.EnumerateArray().Select(s => s.GetProperty("latitude").GetDouble()));
        // The company stop's address joins the street with the city and state of the new zip.
        Assert.StartsWith("1 Main St Madison, WI", stops[0].GetProperty("address").GetString());
        Assert.Equal("9 Site Ln", stops[1].GetProperty("address").GetString());
    }

    [Fact]
    public async Task DashboardCountsOrdersByTheirLoadsLatestStatus()
    {
        // A year from 2060 to 2067 plus up to 329 days after January 10 lands no later than early
        // December, on a day no other test uses.
        var date = new DateTime(2060 + Random.Shared.Next(8), 1, 10).AddDays(Random.Shared.Next(330));
        var (rental, _, _) = await OrdersAsync(date);
        var item = SalesTestData.NewId();
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            db.Item.Add(new Item { Id = item, Description = "Lift" });
            db.RentalDetails.Add(new RentalDetail { Id = SalesTestData.NewId(), RentalId = rental, ItemId = item, Quantity = 1, Price = 1, ListPrice = 1, ExtendedPrice = 1 });
            await db.SaveChangesAsync();
        }
        var load = await LoadAsync();
        await RunAsync("mutation($r: String!, $l: String!) { dispatchingAssignRentalToLoad(rentalId: $r, loadId: $l, itemId: \"\", shipmentDate: null) { success } }", new { r = rental, l = load });
        // The load passes through TruckAssigned and ends at Loaded.
        await RunAsync("mutation($l: String!) { a: dispatchingLoadStatusUpdate(loadId: $l, status: \"TruckAssigned\") { id } }", new { l = load });
        await RunAsync("mutation($l: String!) { b: dispatchingLoadStatusUpdate(loadId: $l, status: \"Loaded\") { id } }", new { l = load });

        var day = date.ToString("yyyy-MM-ddT00:00:00Z");
        var result = await RunAsync("query($d: DateTime!) { dispatchingLoadsStatuses(startDate: $d, endDate: $d) { loaded truckAssigned delivered unassigned } dispatchingPopularEquipment(startDate: $d, endDate: $d) { name value } dispatchingDailyLoads(date: $d) { day invoices rentals workOrders } dispatchingHistoricLoads(date: $d) { label } }", new { d = day });

        var statuses = result.GetProperty("dispatchingLoadsStatuses");
        // Only each load's latest status counts: the rental's load ends at Loaded, so
        // TruckAssigned stays 0, and the invoice and work order on no load count as 2 unassigned.
        Assert.Equal((1, 0, 2), (statuses.GetProperty("loaded").GetInt32(), statuses.GetProperty("truckAssigned").GetInt32(), statuses.GetProperty("unassigned").GetInt32()));
        // The item is reported by its id with a count of 1 from the single rental line.
        Assert.Contains(result.GetProperty("dispatchingPopularEquipment").EnumerateArray(), e => e.GetProperty("name").GetString() == item && e.GetProperty("value").GetInt32() == 1);
        var daily = Assert.Single(result.GetProperty("dispatchingDailyLoads").EnumerateArray());
        // The day is named by the date's DayOfWeek, with one invoice, one rental and one work
        // order.
        Assert.Equal((date.DayOfWeek.ToString(), 1, 1, 1), (daily.GetProperty("day").GetString(), daily.GetProperty("invoices").GetInt32(), daily.GetProperty("rentals").GetInt32(), daily.GetProperty("workOrders").GetInt32()));
        // Seven historic entries are expected for the date.
        Assert.Equal(7, result.GetProperty("dispatchingHistoricLoads").GetArrayLength());
    }
}
