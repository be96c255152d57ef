/*
 * Checks that contact search fields find records by name. FoundAsync runs one search field with a
 * searchBy text and returns the ids it lists. WithinAsync retries a condition for up to a minute.
 * Each test builds names from a fresh marker from ContactsData.NewId, so the marker keeps the
 * search results to this test's records. Records added through the API without an explicit index
 * call rely on the running program's own indexing. The other tests call app.IndexAsync after
 * writing.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Tests.Contacts;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Search;

[Collection("app")]
public class ContactSearchTests(AppFixture app)
{
    /// <summary>
    /// The ids a search field finds.
    /// </summary>
    private async Task<List<string>> FoundAsync(string field, string searchBy, string token, string company) =>
        (await app.GraphQLAsync($"query($s: String!) {{ {field}(searchBy: $s) {{ nodes {{ id }} }} }}", new { s = searchBy }, token, company))
        .Data().GetProperty(field).GetProperty("nodes").EnumerateArray().Select(n => n.GetProperty("id").GetString()).ToList();

    /// <summary>
    /// Waits up to a minute for the condition.
    /// </summary>
    private static async Task<bool> WithinAsync(Func<Task<bool>> condition)
    {
        // Up to 120 tries, 500 ms apart, give about a minute. The condition is evaluated once more
        // after the loop so the result reflects its latest state.
        for (var i = 0; i < 120 && !await condition(); i++)
        {
            await Task.Delay(500);
        }
        return await condition();
    }

    [Fact]
    public async Task CustomerAddedWhileRunningIsFoundWithoutRestart()
    {
        var (token, company) = await app.AdminAsync();
        using (var scope = app.Services.CreateScope())
        {
            // The running program listens on the company's search_index channel once it has read the company.
            await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
            // Counts database sessions whose current query is a LISTEN on search_index. The
            // customer is added only after at least one listener exists, so its notification is
            // sent to someone who is waiting for it.
            Assert.True(await WithinAsync(async () => await context.Database.SqlQueryRaw<int>(
                "SELECT count(*)::int AS \"Value\" FROM pg_stat_activity WHERE datname = current_database() AND query LIKE 'LISTEN%search_index%'").SingleAsync() > 0));
        }
        var marker = ContactsData.NewId("Live");

        // The customer is added through the API and never indexed by the test, so finding it
        // depends on the running program reacting to the change.
        var added = (await app.GraphQLAsync("mutation($n: String!) { customerAdd(input: { name: $n }, quoteRecordId: \"\") { data { id } } }",
            new { n = $"Harbor {marker}" }, token, company)).Data().GetProperty("customerAdd").GetProperty("data").GetProperty("id").GetString();

        // Search is polled because indexing happens asynchronously after the mutation returns.
        Assert.True(await WithinAsync(async () => (await FoundAsync("customerSearch", marker, token, company)).Contains(added)));
    }

    [Fact]
    public async Task EmployeeAndVendorAreFoundByName()
    {
        var (token, company) = await app.AdminAsync();
        var marker = ContactsData.NewId("Name");
        var employee = ContactsData.NewId("E");
        var vendor = ContactsData.NewId("V");
        // Both records are written directly and then indexed explicitly, so the searches do not
        // have to wait.
        await app.AddAsync(company, new Employee { Id = employee, Name = $"Dana {marker}" }, new Vendor { Id = vendor, Name = $"Northwind {marker}" });
        await app.IndexAsync(company, "employee", employee);
        await app.IndexAsync(company, "vendor", vendor);

        // The lowercase search text still finds the employee named with a capital letter. The
        // answer must list exactly that one id.
        Assert.Equal([employee], await FoundAsync("employeeSearch", $"dana {marker}", token, company));
        Assert.Equal([vendor], await FoundAsync("vendorSearch", $"northwind {marker}", token, company));
    }

    [Fact]
    public async Task SalespeopleAreToldApartBySearch()
    {
        var (token, company) = await app.AdminAsync();
        var marker = ContactsData.NewId("Rep");
        var ids = new List<string>();
        // The two salespeople share the marker and differ only by first name, and each one is
        // indexed right after it is added.
        foreach (var name in new[] { "Avery", "Blake" })
        {
            ids.Add((await app.GraphQLAsync("mutation($n: String!) { salespersonAdd(input: { name: $n }) { data { id } } }",
                new { n = $"{name} {marker}" }, token, company)).Data().GetProperty("salespersonAdd").GetProperty("data").GetProperty("id").GetString());
            await app.IndexAsync(company, "salesperson", ids[^1]);
        }

        // Each search returns only its own salesperson, so the first name is enough to tell them
        // apart.
        Assert.Equal([ids[0]], await FoundAsync("salespeople", $"avery {marker}", token, company));
        Assert.Equal([ids[1]], await FoundAsync("salespeople", $"blake {marker}", token, company));
    }
}
