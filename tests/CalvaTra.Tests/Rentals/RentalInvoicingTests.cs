/*
 * Exercises the invoicing lookup GET /api/rentals/Invoicing/fromNumber/{number}. A rental saved in
 * the test company comes back as JSON, an unknown number yields a server error carrying the
 * lookup's message, and a request without the legacy server's credentials gets 401.
 * LegacyServerSetup builds the signed requests and is disposed at the end of each test that uses
 * it.
 */
using System.Net;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Tests.Users;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace CalvaTra.Tests.Rentals;

/// <summary>
/// The legacy server looks rentals up by number for its invoicing, signed in with its own
/// credentials, in the company its numbers name.
/// </summary>
[Collection("app")]
public class RentalInvoicingTests(AppFixture app)
{
    [Fact]
    public async Task TheLegacyServerReadsARentalByItsNumber()
    {
        await using var legacy = await LegacyServerSetup.CreateAsync(app);
        var customer = new Customer { Id = $"C{Random.Shared.Next():X}", Name = "Ada Rentals" };
        // NextInt64(1, long.MaxValue) gives a positive number that is very unlikely to repeat, so
        // the lookup can only find this rental.
        var rental = new Rental { Id = Guid.NewGuid().ToString(), Number = Random.Shared.NextInt64(1, long.MaxValue), CustomerId = customer.Id, Status = RentalStatus.Returned, Days = 3, Added = DateTime.Now };
        var company = await app.CompanyIdAsync();
        // The context is disposed once the rows are saved, before the request is made.
        await using (var context = app.Services.CreateScope().ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company))
        {
            context.AddRange(customer, rental);
            await context.SaveChangesAsync();
        }

        var response = await app.CreateClient().SendAsync(legacy.Request(HttpMethod.Get, $"/api/rentals/Invoicing/fromNumber/{rental.Number}"));

        var found = JObject.Parse(await response.Content.ReadAsStringAsync());
        // The status is read as a number, since the JSON carries the enum's integer value.
        Assert.Equal((rental.Id, (int)RentalStatus.Returned, 3, customer.Id), ((string)found["id"], (int)found["status"], (int)found["days"], (string)found["customerId"]));
    }

    [Fact]
    public async Task AnUnknownRentalNumberGivesTheLookupsOwnError()
    {
        await using var legacy = await LegacyServerSetup.CreateAsync(app);

        // Seeded numbers start at 1, so -1 never matches a rental.
        var response = await app.CreateClient().SendAsync(legacy.Request(HttpMethod.Get, "/api/rentals/Invoicing/fromNumber/-1"));

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("Rental number -1 does not exist!", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task TheLookupRefusesCallersWithoutTheLegacyServersCredentials()
    {
        var response = await app.CreateClient().GetAsync("/api/rentals/Invoicing/fromNumber/1");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    }
}
