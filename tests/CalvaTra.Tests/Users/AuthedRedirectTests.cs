/*
 * Tests how a legacy server hands a signed-in user over to the web app. The server posts to an
 * AuthedRedirects endpoint with Basic credentials and number headers, and gets JSON whose url
 * points at a redirect. The test then requests that path with the same client and checks where it
 * leads. Each test builds its own legacy server and company through LegacyServerSetup and disposes
 * of them at the end. Clients never follow redirects, so the Location and Set-Cookie headers of
 * the redeeming response can be read directly.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Reports;
using CalvaTra.WebServer.Modules.Configuration.LegacyServers.Services;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Users;

[Collection("app")]
public class AuthedRedirectTests(AppFixture app)
{
    /// <summary>
    /// Auto-redirect is off so a 302 comes back as it is; following it would lose the Location
    /// header and the cookies that the assertions read.
    /// </summary>
    private HttpClient Client() => app.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    /// <summary>
    /// Asserts that creating the redirect succeeded, then keeps only the path and query of the
    /// returned url so the test client can request it against its own base address.
    /// </summary>
    private async Task<string> RedirectPathAsync(HttpResponseMessage response)
    {
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        // For example, an absolute url ending in /AuthedRedirects/abc yields /AuthedRedirects/abc;
        // GetString must return a non-null url or Uri throws.
        return new Uri(body.GetProperty("url").GetString()).PathAndQuery;
    }

    [Fact]
    public async Task RedirectSignsTheUserInToTheCompanyOnce()
    {
        await using var legacy = await LegacyServerSetup.CreateAsync(app);
        var user = await app.CreateUserAsync("legacy");
        var client = Client();

        // The same client both creates and redeems the redirect, for a freshly created user who is
        // known to the app.
        var path = await RedirectPathAsync(await client.SendAsync(legacy.Request(HttpMethod.Post, "/api/AuthedRedirects", new { username = user.UserName, url = "/dashboard" })));
        var redeemed = await client.GetAsync(path);
        // Requesting the same path a second time checks that a redirect is consumed once it has
        // been redeemed.
        var again = await client.GetAsync(path);

        Assert.Equal(HttpStatusCode.Redirect, redeemed.StatusCode);
        Assert.Equal("/dashboard", redeemed.Headers.Location.OriginalString);
        var cookies = string.Join(";", redeemed.Headers.GetValues("Set-Cookie"));
        // Redeeming must set both a CompanyId cookie for the legacy company and the Identity
        // sign-in cookie.
        Assert.Contains($"CompanyId={legacy.Company.Id}", cookies);
        Assert.Contains(".AspNetCore.Identity.Application=", cookies);
        Assert.Equal(HttpStatusCode.NotFound, again.StatusCode);
    }

    [Fact]
    public async Task ApiRedirectAnswersWithATokenForTheCompany()
    {
        await using var legacy = await LegacyServerSetup.CreateAsync(app);
        var user = await app.CreateUserAsync("legacy");
        var client = Client();

        // With api = true, redeeming answers with a JSON body that holds a token and the company
        // name, not with a redirect.
        var path = await RedirectPathAsync(await client.SendAsync(legacy.Request(HttpMethod.Post, "/api/AuthedRedirects", new { username = user.UserName, url = "/api", api = true })));
        var data = await (await client.GetAsync(path)).Content.ReadFromJsonAsync<JsonElement>();
        // The returned token is passed to GraphQLAsync to show that it authorizes API calls.
        var info = await app.GraphQLAsync("{ companyInfo { name } }", token: data.GetProperty("token").GetString());

        Assert.Equal("Legacy Co", data.GetProperty("companyName").GetString());
        // The legacy company is created with the test company's connection string, and the
        // assertion expects companyInfo to report Test Company rather than the registry name
        // Legacy Co.
        Assert.Equal("Test Company", info.GetProperty("data").GetProperty("companyInfo").GetProperty("name").GetString());
    }

    /// <summary>
    /// Each row gives a token action, the extra body fields as JSON, and the expected Location;
    /// {company} and {user} in the target are placeholders that are filled in before comparing.
    /// </summary>
    [Theory]
    [InlineData("appToken", "{\"url\": \"dashboard\"}", "/dashboard")]
    [InlineData("companyToken", "{\"section\": \"Reports\"}", "/companies/Reports?id={company}")]
    [InlineData("dataHubToken", "{}", "/api/hubs/data")]
    [InlineData("graphQlToken", "{}", "/graphql/")]
    [InlineData("userToken", "{}", "/configuration/users/{user}/edit/authorization")]
    public async Task TokenRedirectsLeadToTheirPage(string action, string body, string target)
    {
        await using var legacy = await LegacyServerSetup.CreateAsync(app);
        var user = await app.CreateUserAsync("legacy");
        var fields = JsonSerializer.Deserialize<Dictionary<string, string>>(body);
        // Both username and editUsername get the new user on every row, so one body shape serves
        // all five actions.
        fields["username"] = user.UserName;
        fields["editUsername"] = user.UserName;
        var client = Client();

        var path = await RedirectPathAsync(await client.SendAsync(legacy.Request(HttpMethod.Post, $"/api/AuthedRedirects/{action}", fields)));
        var redeemed = await client.GetAsync(path);

        // For companyToken, the expected value becomes /companies/Reports?id= followed by the
        // legacy company's Id.
        Assert.Equal(target.Replace("{company}", legacy.Company.Id).Replace("{user}", user.Id), redeemed.Headers.Location.OriginalString);
    }

    [Fact]
    public async Task ReportRedirectNeedsTheUsersReportRule()
    {
        await using var legacy = await LegacyServerSetup.CreateAsync(app);
        var user = await app.CreateUserAsync("legacy");
        // A Guid-based id keeps this test's report apart from any other rows in the shared company
        // database.
        var cramId = $"R{Guid.NewGuid():N}";
        using (var scope = app.Services.CreateScope())
        {
            // The company database is reached through the legacy company's id; that company uses
            // the test company's connection string.
            await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(legacy.Company.Id);
            var channel = new PrintChannel { Name = "Screen" };
            context.PrintChannels.Add(channel);
            context.Reports.Add(new Report { Id = cramId, Name = "Aging", CramId = cramId, PrintChannel = channel, Added = DateTime.Now, Updated = DateTime.Now });
            await context.SaveChangesAsync();
        }
        var request = new { username = user.UserName, cramReportId = cramId, output = "pdf", parameters = "start=1" };

        // This request is sent before any authorization rule exists, so it must be refused with
        // 401.
        var refused = await Client().SendAsync(legacy.Request(HttpMethod.Post, "/api/AuthedRedirects/reportToken", request));
        using (var scope = app.Services.CreateScope())
        {
            await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(legacy.Company.Id);
            // The rule links the report to this user; once it is saved, the same request must
            // succeed.
            context.ReportAuthorizationRules.Add(new ReportAuthorizationRule { Id = Guid.NewGuid().ToString(), ReportId = cramId, UserId = user.Id });
            await context.SaveChangesAsync();
        }
        var client = Client();
        var path = await RedirectPathAsync(await client.SendAsync(legacy.Request(HttpMethod.Post, "/api/AuthedRedirects/reportToken", request)));

        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
        // The parameters value is URL-encoded in the viewer link, so start=1 becomes start%3D1.
        Assert.Equal($"/reports/viewer?id={cramId}&output=pdf&parameters=start%3D1", (await client.GetAsync(path)).Headers.Location.OriginalString);
    }

    /// <summary>
    /// The first row keeps the real number but sends a wrong secret. The second row keeps the valid
    /// credentials but sends a server number one higher than this server's.
    /// </summary>
    [Theory]
    [InlineData("wrong secret", 0)]
    [InlineData(null, 1)]
    public async Task LegacyServerWithWrongCredentialsOrNumberIsRefused(string secret, int numberOffset)
    {
        await using var legacy = await LegacyServerSetup.CreateAsync(app);
        var request = legacy.Request(HttpMethod.Post, "/api/AuthedRedirects", new { username = "anyone", url = "/" });
        // Authorization is replaced only when a secret is given; null keeps the valid header that
        // Request set.
        if (secret != null)
        {
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{legacy.Server.Id}:{secret}")));
        }
        // Remove comes first because Headers.Add appends a second value rather than replacing the
        // one Request added.
        request.Headers.Remove("LegacyServerNumber");
        request.Headers.Add("LegacyServerNumber", (legacy.Server.Number + numberOffset).ToString());

        var response = await Client().SendAsync(request);

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    }

    [Fact]
    public async Task ExpiredRedirectIsNotFound()
    {
        var user = await app.CreateUserAsync("legacy");
        // The redirect is created directly through the service, without a legacy server call, so
        // its Expires value can be moved into the past.
        var redirect = app.Services.GetRequiredService<AuthedRedirectsService>().Add("/dashboard", user.UserName, await app.CompanyIdAsync());
        // The test expects a change to Expires on the returned object to make the redirect
        // expired; one second in the past is enough.
        redirect.Expires = DateTime.UtcNow.AddSeconds(-1);

        var response = await Client().GetAsync($"/AuthedRedirects/{redirect.Id}");

        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        // The 404 response carries an explanatory message in its body, not just the status code.
        Assert.Contains("Could not find the specified redirect.", await response.Content.ReadAsStringAsync());
    }
}
