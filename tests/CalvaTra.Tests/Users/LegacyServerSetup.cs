/*
 * Test helper that registers a throwaway legacy server and a company numbered 1 on it, and builds
 * requests that authenticate as that server. CreateAsync saves the server through
 * ServerManagerService, adds the company to the application database, reloads configuration, and
 * reads the generated client secret back from OpenIddict. DisposeAsync deletes those rows and
 * reloads again. Request reads Server and Company, so it is only usable between creation and
 * disposal.
 */
using System.Text;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OpenIddict.Abstractions;

namespace CalvaTra.Tests.Users;

/// <summary>
/// A legacy server added the way the program adds one (its OpenID client is made by the change
/// event), and company 1 on that server, kept in the test company's database.
/// </summary>
public sealed class LegacyServerSetup : IAsyncDisposable
{
    /// <summary>
    /// The app is kept so DisposeAsync can open a scope on the same host.
    /// </summary>
    private AppFixture app;

    public LegacyServer Server { get; private init; }

    public Company Company { get; private init; }

    public string Secret { get; private init; }

    /// <summary>
    /// The server id acts as user name and the client secret as password, joined as id:secret,
    /// encoded as UTF-8 and then base64.
    /// </summary>
    public string BasicCredentials => Convert.ToBase64String(Encoding.UTF8.GetBytes($"{Server.Id}:{Secret}"));

    public static async Task<LegacyServerSetup> CreateAsync(AppFixture app, string publicUrl = null)
    {
        var testCompanyId = await app.CompanyIdAsync();
        using var scope = app.Services.CreateScope();
        var services = scope.ServiceProvider;
        // Next excludes its upper bound, so numbers fall between 1000 and int.MaxValue - 1; two
        // setups share a number only by chance.
        var number = Random.Shared.Next(1000, int.MaxValue);
        var server = await services.GetRequiredService<ServerManagerService>()
            .CreateAsync(new LegacyServer { Id = $"server-{Guid.NewGuid():N}", Name = "Test server", Number = number });

        var context = services.GetRequiredService<ApplicationDbContext>();
        // Only the connection string is read, so the new company points at the test company's
        // database.
        var testCompany = await context.Companies.AsNoTracking().SingleAsync(c => c.Id == testCompanyId);
        var company = new Company
        {
            Id = Guid.NewGuid().ToString(), Name = "Legacy Co", ConnectionString = testCompany.ConnectionString,
            LegacyServerNumber = number, Number = 1, PublicUrl = publicUrl
        };
        // PublicUrl stays null unless the caller passes one.
        context.Companies.Add(company);
        await context.SaveChangesAsync();
        ((IConfigurationRoot)services.GetRequiredService<IConfiguration>()).Reload();

        var applications = services.GetRequiredService<IOpenIddictApplicationManager>();
        // The secret is read back from the ClientSecret property of the OpenIddict application
        // whose client id equals the server id.
        var properties = await applications.GetPropertiesAsync(await applications.FindByClientIdAsync(server.Id));
        return new LegacyServerSetup { app = app, Server = server, Company = company, Secret = properties["ClientSecret"].GetString() };
    }

    /// <summary>
    /// Removes the company, the server and its OpenID client.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        using var scope = app.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        // These deletes run directly in the database without loading entities: the company first,
        // then the server, then its application.
        await context.Companies.Where(c => c.Id == Company.Id).ExecuteDeleteAsync();
        await context.LegacyServers.Where(s => s.Id == Server.Id).ExecuteDeleteAsync();
        await context.Applications.Where(a => a.ClientId == Server.Id).ExecuteDeleteAsync();
        ((IConfigurationRoot)scope.ServiceProvider.GetRequiredService<IConfiguration>()).Reload();
    }

    public HttpRequestMessage Request(HttpMethod method, string path, object body = null)
    {
        var request = new HttpRequestMessage(method, path);
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", BasicCredentials);
        // Both numbers identify the caller: the server by its number, and the company by its
        // number on that server. Tests that need bad values replace these headers after the call.
        request.Headers.Add("LegacyServerNumber", Server.Number.ToString());
        request.Headers.Add("CompanyNumber", Company.Number.ToString());
        // With a null body no content is set, so requests without a body carry none.
        if (body != null)
        {
            request.Content = System.Net.Http.Json.JsonContent.Create(body);
        }
        return request;
    }
}
