/*
 * Calls the Rentals API as the scheduler page does, in the test company chosen by cookie. It
 * covers creating and dating scheduler tasks, changing a rental's state with a text sent to a
 * locally served Twilio endpoint, the item tree, equipment log changes, the rentable item list and
 * a customer's rentals. RentalAsync seeds the customer, item and scheduled rental each test starts
 * from. Stored results are read back through fresh company contexts.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Integrations.SMS.Twilio;
using CalvaTra.Tests.Integrations;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using StandIns;

namespace CalvaTra.Tests.Rentals;

/// <summary>
/// The Rentals area's API (scheduler, equipment logs, items, a customer's rentals) called in the
/// test company as the scheduler page calls it.
/// </summary>
[Collection("app")]
public class RentalsApiTests(AppFixture app)
{
    private async Task<HttpClient> ClientAsync()
    {
        var cookies = new CookieContainer();
        cookies.Add(new Uri("http://localhost"), new Cookie("CompanyId", await app.CompanyIdAsync()));
        return app.CreateDefaultClient(new CookieContainerHandler(cookies));
    }

    private async Task<CompanyDbContext> ContextAsync()
    {
        var company = await app.CompanyIdAsync();
        return app.Services.CreateScope().ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
    }

    /// <summary>
    /// The prefix followed by a non-negative random int in hex, e.g. prefix "C" and 255 give "CFF".
    /// </summary>
    private static string NewId(string prefix) => $"{prefix}{Random.Shared.Next():X}";

    /// <summary>
    /// A customer with an office phone, a rental item of the given stock code and a scheduled
    /// rental of it for the customer.
    /// </summary>
    private async Task<(Customer Customer, Item Item, Rental Rental)> RentalAsync(string stockCode = "LIFT")
    {
        await using var context = await ContextAsync();
        var customer = new Customer { Id = NewId("C"), Name = "Ada Rentals", OfficePhone = "(555)-123-4567" };
        // ListPrice 150 is the price the scheduler is expected to copy onto a rental line, and the
        // stock code serves as the item's group.
        var item = new Item { Id = NewId("IT"), Description = "Boom lift", StockCode = stockCode, ListPrice = 150 };
        // Scheduled, with no line or dates, so each test adds its own.
        var rental = new Rental { Id = Guid.NewGuid().ToString(), Number = Random.Shared.NextInt64(1, long.MaxValue), CustomerId = customer.Id, Status = RentalStatus.Scheduled, Added = DateTime.Now };
        context.AddRange(customer, item, rental);
        await context.SaveChangesAsync();
        return (customer, item, rental);
    }

    [Fact]
    public async Task TheSchedulerCreatesARentalDatesItAndOpeningItSendsItOut()
    {
        var (customer, item, _) = await RentalAsync();
        var client = await ClientAsync();

        // kendoTask takes the item, start, end and customer, and answers with the new rental's id.
        var created = await client.PostAsJsonAsync("/api/rentals/Scheduler/kendoTask",
            new { ItemId = item.Id, Start = new DateTime(2031, 5, 1, 8, 0, 0), End = new DateTime(2031, 5, 8, 17, 0, 0), CustomerId = customer.Id });
        var body = await created.Content.ReadAsStringAsync();
        Assert.True(created.IsSuccessStatusCode, body);
        var id = JObject.Parse(body)["id"]!.ToString();
        var dated = await client.PostAsJsonAsync($"/api/rentals/Scheduler/{id}/setDates", new { Pickup = new DateTime(2031, 5, 9, 17, 0, 0) });
        // Reading the rental through this endpoint is what moves it to Out, as the status check
        // below shows.
        var opened = JObject.Parse(await client.GetStringAsync($"/api/rentals/Scheduler/{id}/rental"));

        Assert.Equal(HttpStatusCode.OK, dated.StatusCode);
        Assert.Equal((int)RentalStatus.Out, opened["status"]!.Value<int>());
        await using var context = await ContextAsync();
        var line = await context.RentalDetails.SingleAsync(d => d.RentalId == id);
        // One unit at list price, so price and extended price are both 150, and the line's group
        // is the item's stock code "LIFT".
        Assert.Equal((item.Id, 150m, 150m, "LIFT"), (line.ItemId, line.Price, line.ExtendedPrice, line.GroupId));
        var dates = await context.RentalDates.Where(d => d.RecordId == id).ToDictionaryAsync(d => d.Type, d => d.StartDate);
        Assert.Equal(new DateTime(2031, 5, 9, 17, 0, 0), dates["Pickup"]);
        // Delivery comes from the task's start and pickup from setDates.
        Assert.Equal(new DateTime(2031, 5, 1, 8, 0, 0), dates["Delivery"]);

        // Without an item or a known group the rental gets a line without an item.
        var free = await client.PostAsJsonAsync("/api/rentals/Scheduler/kendoTask",
            new { ParentId = "none", Start = new DateTime(2031, 5, 1, 8, 0, 0), End = new DateTime(2031, 5, 8, 17, 0, 0), CustomerId = customer.Id });
        Assert.True(free.IsSuccessStatusCode, await free.Content.ReadAsStringAsync());
        var freeId = JObject.Parse(await free.Content.ReadAsStringAsync())["id"]!.ToString();
        Assert.Null((await context.RentalDetails.SingleAsync(d => d.RentalId == freeId)).ItemId);
    }

    [Fact]
    public async Task SendingARentalOutWithATextSendsTheCustomerTheSignLink()
    {
        var companyId = await app.CompanyIdAsync();
        var (_, _, rental) = await RentalAsync();
        // Each form post to the Twilio endpoint is recorded with its To and Body fields.
        var sent = new ConcurrentQueue<(string To, string Body)>();
        var twilio = new TwilioRestStandIn();
        var (_, server) = await app.StartStandInAsync(endpoints =>
        {
            ((WebApplication)endpoints).Use(async (context, next) =>
            {
                // Runs before the mapped endpoints; ReadFormAsync caches the parsed form on the
                // request, so the endpoint can still read it after next().
                if (context.Request.HasFormContentType)
                {
                    var form = await context.Request.ReadFormAsync();
                    sent.Enqueue((form["To"], form["Body"]));
                }
                await next();
            });
            twilio.Map(endpoints);
        }, "api.twilio.com");
        await using var _ = server;
        // Turned on for this company only, and disposed at the end of the test along with the
        // server.
        await using var __ = await app.EnableIntegrationAsync(companyId, "sms", "twilio",
            new TwilioConfig { AccountId = "AC0123456789", AuthToken = "secret-token", DefaultPhoneNumber = "+15550001111" });

        // The enum is interpolated by name, giving .../setrentalstate/Out?text=true.
        var response = await (await ClientAsync()).GetAsync($"/api/rentals/Scheduler/{rental.Id}/setrentalstate/{RentalStatus.Out}?text=true");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var (to, body) = Assert.Single(sent);
        // The office phone "(555)-123-4567" arrives without punctuation and with country code 1
        // added: "+15551234567".
        Assert.Equal("+15551234567", to);
        // The trailing space shows the link ends right after the rental id.
        Assert.Contains($"/rentals/guest/customersign/{rental.Id} ", body);
        await using var context = await ContextAsync();
        Assert.Equal(RentalStatus.Out, (await context.Rentals.SingleAsync(r => r.Id == rental.Id)).Status);
    }

    [Fact]
    public async Task TheSchedulerTreeShowsEachItemUnderItsGroupWithItsLastLogStatus()
    {
        var group = NewId("G");
        // The item's stock code is the group id, which is how the tree places the item under the
        // group.
        var (_, item, rental) = await RentalAsync(group);
        await using (var context = await ContextAsync())
        {
            context.RentalGroups.Add(new RentalGroup { Id = group, Name = "Lifts", Added = DateTime.Now });
            // Two logs for the same item; the newer one, In from a day ago, is the one the tree
            // must report.
            context.RentalItemLogs.AddRange(
                new RentalItemLog { Id = NewId("L"), RentalId = rental.Id, ItemId = item.Id, Status = RentalServiceStatus.Out, Added = DateTime.Now.AddDays(-2) },
                new RentalItemLog { Id = NewId("L"), RentalId = rental.Id, ItemId = item.Id, Status = RentalServiceStatus.In, Added = DateTime.Now.AddDays(-1) });
            await context.SaveChangesAsync();
        }

        var tree = JArray.Parse(await (await ClientAsync()).GetStringAsync("/api/rentals/Scheduler/RentalItemsGroups"));

        var node = tree.Single(n => (string)n["ItemId"] == item.Id);
        // The tree's JSON uses PascalCase names; an item node's Id is the item id followed by the
        // group id, e.g. "IT1F" and "G2A" give "IT1FG2A".
        Assert.Equal((group, item.Id + group, "Boom lift", (int)RentalServiceStatus.In), ((string)node["ParentId"], (string)node["Id"], (string)node["Name"], (int)node["Status"]));
        // The group node sits in the same flat list and is marked as having children.
        Assert.True((bool)tree.Single(n => (string)n["Id"] == group)["HasChildren"]);
    }

    [Fact]
    public async Task EquipmentLogsAreAddedReadUpdatedAndDeletedAndNotesMakeThemPending()
    {
        var (_, item, rental) = await RentalAsync();
        var client = await ClientAsync();

        // The log is added without a status; the response carries Out and the item's description.
        var added = JObject.Parse(await (await client.PostAsJsonAsync($"/api/rentals/RentalItemLogs/{rental.Id}/items", new { RentalId = rental.Id, ItemId = item.Id, Hours = 120 })).Content.ReadAsStringAsync());
        var id = (string)added["id"];
        // The update sends Out together with maintenance notes and comes back Pending, so notes
        // override the posted status.
        var updated = JObject.Parse(await (await client.PutAsJsonAsync($"/api/rentals/RentalItemLogs/{rental.Id}/items",
            new { Id = id, RentalId = rental.Id, ItemId = item.Id, Hours = 130, MaintenanceNotes = "Hydraulic leak", Status = (int)RentalServiceStatus.Out })).Content.ReadAsStringAsync());
        var listed = JArray.Parse(await client.GetStringAsync($"/api/rentals/RentalItemLogs/{rental.Id}"));
        var last = JObject.Parse(await client.GetStringAsync($"/api/rentals/RentalItemLogs/rental/{rental.Id}"));

        Assert.Equal(((int)RentalServiceStatus.Out, "Boom lift"), ((int)added["status"], (string)added["itemDescription"]));
        Assert.Equal(((int)RentalServiceStatus.Pending, 130m), ((int)updated["status"], (decimal)updated["hours"]));
        Assert.Equal(id, (string)Assert.Single(listed)["id"]);
        Assert.Equal(id, (string)last["id"]);

        // HttpClient has no JSON delete helper, so the body with the log's id is attached to a
        // hand-built request.
        var deleted = await client.SendAsync(new HttpRequestMessage(HttpMethod.Delete, $"/api/rentals/RentalItemLogs/{rental.Id}/items") { Content = JsonContent.Create(new { Id = id }) });
        Assert.Equal(HttpStatusCode.OK, deleted.StatusCode);
        // After the delete, the item's own log list is empty.
        Assert.Empty(JArray.Parse(await client.GetStringAsync($"/api/rentals/RentalItemLogs/item/{item.Id}")));
    }

    [Fact]
    public async Task TheItemListHoldsOnlyItemsWithAStockCode()
    {
        var (_, item, _) = await RentalAsync();
        await using (var context = await ContextAsync())
        {
            // An item without a stock code, which the list must leave out.
            context.Item.Add(new Item { Id = NewId("NS"), Description = "Not for rent" });
            await context.SaveChangesAsync();
        }

        var items = JArray.Parse(await (await ClientAsync()).GetStringAsync("/api/rentals/Items/list"));

        Assert.Contains(items, i => (string)i["id"] == item.Id);
        // The list also holds items from other tests, so every entry is checked, not only this
        // one.
        Assert.All(items, i => Assert.False(string.IsNullOrEmpty((string)i["stockCode"])));
    }

    [Fact]
    public async Task ACustomersRentalsAreListedAsTasks()
    {
        var (customer, _, rental) = await RentalAsync();

        var tasks = JArray.Parse(await (await ClientAsync()).GetStringAsync($"/api/rentals/Reports?customerId={customer.Id}"));

        var task = Assert.Single(tasks);
        // A fresh customer has exactly one rental, and phone2 carries the customer's office phone.
        Assert.Equal((rental.Id, rental.Number, "Ada Rentals", "(555)-123-4567"), ((string)task["rentalId"], (long)task["number"], (string)task["customerName"], (string)task["phone2"]));
    }
}
