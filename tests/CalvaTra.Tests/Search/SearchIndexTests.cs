using System.Security.Claims;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Items;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Search;

[Collection("app")]
public class SearchIndexTests(AppFixture app)
{
    private CompanyDbContext Company(IServiceScope scope, string company) =>
        scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);

    private async Task<string> ItemAsync(string company, string custom1)
    {
        var id = $"S{Guid.NewGuid():N}"[..12].ToUpperInvariant();
        using var scope = app.Services.CreateScope();
        await using var context = Company(scope, company);
        context.Item.Add(new Item { Id = id, Description = "Hex Bolt", Custom1 = custom1 });
        await context.SaveChangesAsync();
        return id;
    }

    [Fact]
    public async Task ChangedFieldsReindexTheEntityThroughTheSearchQueue()
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("search", new Claim("CompanyAdmin", company));
        var marker = $"zebra{Guid.NewGuid():N}";
        var item = await ItemAsync(company, marker);

        var fields = (await app.GraphQLAsync("mutation($i: SearchIndexFieldsUpdateInput!) { searchIndexFieldsUpdate(input: $i) { id enabled } }",
                new { i = new { companyId = company, entityId = "item", fields = new[] { "id", "description", "custom1" } } }, token, company))
            .GetProperty("data").GetProperty("searchIndexFieldsUpdate").EnumerateArray().ToList();

        string terms = null;
        using var scope = app.Services.CreateScope();
        for (var i = 0; i < 60 && terms?.Contains(marker) != true; i++)
        {
            await Task.Delay(1000);
            await using var context = Company(scope, company);
            terms = await context.Database.SqlQueryRaw<string>("SELECT terms AS \"Value\" FROM search.item_search_terms WHERE id = {0}", item).FirstOrDefaultAsync();
        }
        Assert.Contains(fields, f => f.GetProperty("id").GetString() == "custom1" && f.GetProperty("enabled").GetBoolean());
        Assert.DoesNotContain(fields, f => f.GetProperty("id").GetString() == "remark" && f.GetProperty("enabled").GetBoolean());
        Assert.Equal($"{marker} hex bolt {item}".ToLowerInvariant(), terms);
    }

    [Fact]
    public async Task SystemAdministratorClearsTheQueue()
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("search-admin", new Claim("SystemAdmin", "true"));
        await ItemAsync(company, "queued");

        var cleared = await app.GraphQLAsync("mutation($c: String!) { searchIndexClear(companyId: $c) }", new { c = company }, token, company);

        using var scope = app.Services.CreateScope();
        await using var context = Company(scope, company);
        Assert.True(cleared.GetProperty("data").GetProperty("searchIndexClear").GetBoolean());
        Assert.Equal(0, await context.SearchQueue.CountAsync());
    }
}
