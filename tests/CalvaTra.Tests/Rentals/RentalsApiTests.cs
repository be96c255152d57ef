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

    private static string NewId(string prefix) => $"{prefix}{Random.Shared.Next():X}";

    /// <summary>
    /// A customer with an office phone, a rental item of the given stock code and a scheduled
    /// rental of it for the customer.
    /// </summary>
    private async Task<(Customer Customer, Item Item, Rental Rental)> RentalAsync(string stockCode = "LIFT")
    {
        await using var context = await ContextAsync();
        var customer = new Customer { Id = NewId("C"), Name = "Ada Rentals", OfficePhone = "(555)-123-4567" };
        var item = new Item { Id = NewId("IT"), Description = "Boom lift", StockCode = stockCode, ListPrice = 150 };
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

        var created = await client.PostAsJsonAsync("/api/rentals/Scheduler/kendoTask",
            new { ItemId = item.Id, Start = new DateTime(2031, 5, 1, 8, 0, 0), End = new DateTime(2031, 5, 8, 17, 0, 0), CustomerId = customer.Id });
        var body = await created.Content.ReadAsStringAsync();
        Assert.True(created.IsSuccessStatusCode, body);
        var id = JObject.Parse(body)["id"]!.ToString();
        var dated = await client.PostAsJsonAsync($"/api/rentals/Scheduler/{id}/setDates", new { Pickup = new DateTime(2031, 5, 9, 17, 0, 0) });
        var opened = JObject.Parse(await client.GetStringAsync($"/api/rentals/Scheduler/{id}/rental"));

        Assert.Equal(HttpStatusCode.OK, dated.StatusCode);
        Assert.Equal((int)RentalStatus.Out, opened["status"]!.Value<int>());
        await using var context = await ContextAsync();
        var line = await context.RentalDetails.SingleAsync(d => d.RentalId == id);
        Assert.Equal((item.Id, 150m, 150m, "LIFT"), (line.ItemId, line.Price, line.ExtendedPrice, line.GroupId));
        var dates = await context.RentalDates.Where(d => d.RecordId == id).ToDictionaryAsync(d => d.Type, d => d.StartDate);
        Assert.Equal(new DateTime(2031, 5, 9, 17, 0, 0), dates["Pickup"]);
        Assert.Equal(new DateTime(2031, 5, 1, 8, 0, 0), dates["Delivery"]);
    }
}
