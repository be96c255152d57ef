using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Services;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Contacts;

/// <summary>
/// What the contacts tests share: a company administrator's token, records written straight into
/// the test company's database, the data of a GraphQL answer.
/// </summary>
internal static class ContactsData
{
    public static async Task<(string Token, string Company)> AdminAsync(this AppFixture app)
    {
        var company = await app.CompanyIdAsync();
        return (await app.SignInAsync("contacts", new Claim("CompanyAdmin", company)), company);
    }

    /// <summary>
    /// Writes the records one after the other; their empty text fields other than references hold
    /// "", as stored records do.
    /// </summary>
    public static async Task AddAsync(this AppFixture app, string company, params object[] records)
    {
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        foreach (var record in records)
        {
            var references = context.Model.FindEntityType(record.GetType())!.GetForeignKeys().SelectMany(k => k.Properties).Select(p => p.Name).ToHashSet();
            foreach (var property in record.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite && p.GetValue(record) == null && !references.Contains(p.Name)))
            {
                property.SetValue(record, string.Empty);
            }
            context.Add(record);
            await context.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Runs the search-index job for one record, as the program does for each queued change.
    /// </summary>
    public static async Task IndexAsync(this AppFixture app, string company, string table, string id)
    {
        await app.Services.GetRequiredService<SearchIndexRefresher>().ExecuteIndexUpdate(new SearchIndexRefreshData(company, table, "INSERT", id));
    }

    public static string NewId(string prefix) => $"{prefix}{Guid.NewGuid():N}"[..12];

    /// <summary>
    /// The answer's data, after checking it holds no error.
    /// </summary>
    public static JsonElement Data(this JsonElement result)
    {
        Assert.False(result.TryGetProperty("errors", out _), result.ToString());
        return result.GetProperty("data");
    }
}
