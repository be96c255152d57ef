/*
 * Checks the item search index. ItemAsync writes an item directly to the company database.
 * TermsAsync polls the search.item_search_terms table until the item's terms contain a given text
 * or a minute passes. The tests cover three ways the index changes. The catch-up hosted service
 * indexes what the queue holds. Changing the indexed fields through a mutation reindexes an item.
 * A system administrator can clear a company's search queue.
 */
using System.Security.Claims;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Items;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CalvaTra.Tests.Search;

[Collection("app")]
public class SearchIndexTests(AppFixture app)
{
    /// <summary>
    /// Each call builds a new company context from the given scope; callers dispose it.
    /// </summary>
    private CompanyDbContext Company(IServiceScope scope, string company) =>
        scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);

    private async Task<string> ItemAsync(string company, string custom1, string description = "Hex Bolt")
    {
        // The id is "S" followed by 11 hex digits, upper-cased, 12 characters in all.
        var id = $"S{Guid.NewGuid():N}"[..12].ToUpperInvariant();
        using var scope = app.Services.CreateScope();
        await using var context = Company(scope, company);
        context.Item.Add(new Item { Id = id, Description = description, Custom1 = custom1 });
        await context.SaveChangesAsync();
        return id;
    }

    /// <summary>
    /// The item's search terms once they hold the text, or as they stand after a minute.
    /// </summary>
    private async Task<string> TermsAsync(string company, string item, string text)
    {
        string terms = null;
        using var scope = app.Services.CreateScope();
        // Up to 60 reads, one second apart, with the first after a one-second wait. The check `!=
        // true` keeps looping both while no row exists (null) and while the text is missing, so a
        // row that never appears returns null.
        for (var i = 0; i < 60 && terms?.Contains(text) != true; i++)
        {
            await Task.Delay(1000);
            await using var context = Company(scope, company);
            terms = await context.Database.SqlQueryRaw<string>("SELECT terms AS \"Value\" FROM search.item_search_terms WHERE id = {0}", item).FirstOrDefaultAsync();
        }
        return terms;
    }

    [Fact]
    public async Task CatchUpIndexesWhatTheQueueHolds()
    {
        var company = await app.CompanyIdAsync();
        var marker = $"anchor{Guid.NewGuid():N}";
        // The marker goes into the description, and custom1 is left empty.
        var item = await ItemAsync(company, "", marker);

        // The catch-up service is found among the hosted services by its type name and started
        // directly.
        await app.Services.GetServices<IHostedService>().Single(s => s.GetType().Name == "SearchIndexCatchupService").StartAsync(CancellationToken.None);

        Assert.Contains(marker, await TermsAsync(company, item, marker));
    }

    [Fact]
    public async Task ChangedFieldsReindexTheEntityThroughTheSearchQueue()
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("search", new Claim("CompanyAdmin", company));
        var marker = $"zebra{Guid.NewGuid():N}";
        // The marker is only in custom1, so it reaches the terms only once custom1 is an indexed
        // field.
        var item = await ItemAsync(company, marker);

        // Enables id, description and custom1 for items. The answer lists the fields with their
        // enabled flags.
        var fields = (await app.GraphQLAsync("mutation($i: SearchIndexFieldsUpdateInput!) { searchIndexFieldsUpdate(input: $i) { id enabled } }",
                new { i = new { companyId = company, entityId = "item", fields = new[] { "id", "description", "custom1" } } }, token, company))
            .GetProperty("data").GetProperty("searchIndexFieldsUpdate").EnumerateArray().ToList();

        var terms = await TermsAsync(company, item, marker);
        Assert.Contains(fields, f => f.GetProperty("id").GetString() == "custom1" && f.GetProperty("enabled").GetBoolean());
        // remark was not in the sent list, so it must not be enabled.
        Assert.DoesNotContain(fields, f => f.GetProperty("id").GetString() == "remark" && f.GetProperty("enabled").GetBoolean());
        // Terms are custom1, description and id, lowercased and joined by spaces. For example,
        // "zebra…", "Hex Bolt" and "S…" give "zebra… hex bolt s…".
        Assert.Equal($"{marker} hex bolt {item}".ToLowerInvariant(), terms);
    }

    [Fact]
    public async Task SystemAdministratorClearsTheQueue()
    {
        var company = await app.CompanyIdAsync();
        // This user holds only the SystemAdmin claim, with no company admin claim.
        var token = await app.SignInAsync("search-admin", new Claim("SystemAdmin", "true"));
        // Writing an item gives the queue an entry for the clear to remove.
        await ItemAsync(company, "queued");

        var cleared = await app.GraphQLAsync("mutation($c: String!) { searchIndexClear(companyId: $c) }", new { c = company }, token, company);

        using var scope = app.Services.CreateScope();
        await using var context = Company(scope, company);
        Assert.True(cleared.GetProperty("data").GetProperty("searchIndexClear").GetBoolean());
        // After the clear, the company's search queue holds no entries.
        Assert.Equal(0, await context.SearchQueue.CountAsync());
    }
}
