using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Sales;

/// <summary>
/// Records of the test company written straight to its database, and the users the sales tests
/// sign in with.
/// </summary>
internal static class SalesTestData
{
    public static async Task<CompanyDbContext> ContextAsync(AppFixture app)
    {
        var companyId = await app.CompanyIdAsync();
        using var scope = app.Services.CreateScope();
        return scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(companyId);
    }

    public static async Task<(string Token, string Company)> AdminAsync(AppFixture app, params Claim[] claims)
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("sales", claims.Append(new Claim("CompanyAdmin", company)).ToArray());
        return (token, company);
    }

    /// <summary>
    /// The data of a GraphQL answer that has no errors.
    /// </summary>
    public static JsonElement Data(JsonElement result)
    {
        Assert.False(result.TryGetProperty("errors", out _), result.ToString());
        return result.GetProperty("data");
    }

    public static string NewId() => Guid.NewGuid().ToString("N")[..12];

    public static long NewNumber() => Random.Shared.NextInt64(1_000_000, 9_000_000_000);
}
