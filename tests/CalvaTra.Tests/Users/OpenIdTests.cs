/*
 * Integration tests for managing OpenID applications through GraphQL, and for keeping a legacy
 * server's client in step with its companies. Tokens come from AppFixture.SignInAsync with a claim
 * naming the role and the company, and each GraphQL call passes that token and the company id. The
 * first test runs add, update, list, delete and fetch in order on one client id. The second checks
 * that an associate is refused. The third updates a company's public URL as system administrator,
 * then inspects the OpenIddict client and the domain cache.
 */
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Modules.Configuration.LegacyServers.OAuthServices;
using Microsoft.Extensions.DependencyInjection;
using OpenIddict.Abstractions;

namespace CalvaTra.Tests.Users;

[Collection("app")]
public class OpenIdTests(AppFixture app)
{
    [Fact]
    public async Task CompanyAdministratorManagesApiClients()
    {
        // A legacy server's client, which belongs to no company, stands beside the company's.
        await using var legacy = await LegacyServerSetup.CreateAsync(app);
        var companyId = await app.CompanyIdAsync();
        // The CompanyAdmin claim carries the company id as its value; the next test shows that a
        // caller without it is refused.
        var token = await app.SignInAsync("admin", new Claim("CompanyAdmin", companyId));
        // A unique client id keeps this application distinct from those created by other runs.
        var clientId = $"shop-{Guid.NewGuid():N}";

        // Add returns the generated secret and the permissions, in which a requested scope appears
        // as scp:shopping-cart; grants are id/value pairs, here WebStoreId = 7.
        var added = (await app.GraphQLAsync("mutation($c: String!, $id: String!) { openIdApplicationAdd(companyId: $c, clientId: $id, displayName: \"Shop\", scopes: [\"shopping-cart\"], grants: [{id: \"WebStoreId\", value: \"7\"}]) { id clientSecret permissions } }",
            new { c = companyId, id = clientId }, token, companyId)).GetProperty("data").GetProperty("openIdApplicationAdd");
        var id = added.GetProperty("id").GetString();
        // Update renames the client and changes the grant from 7 to 8; its result is not checked
        // here, because the list query verifies it.
        await app.GraphQLAsync("mutation($id: String!, $c: String!) { openIdApplicationUpdate(id: $id, clientId: $c, displayName: \"Web shop\", scopes: [\"shopping-cart\"], grants: [{id: \"WebStoreId\", value: \"8\"}]) { id } }",
            new { id, c = clientId }, token, companyId);
        var listed = await app.GraphQLAsync("query($c: String!) { openIdApplications(companyId: $c) { id displayName grants { id value } tokens { id } } }", new { c = companyId }, token, companyId);
        var deleted = await app.GraphQLAsync("mutation($id: String!) { openIdApplicationDelete(id: $id) { success } }", new { id }, token, companyId);
        // After the delete, fetching by id must give null data rather than an error.
        var after = await app.GraphQLAsync("query($id: String!) { openIdApplication(id: $id) { id } }", new { id }, token, companyId);

        Assert.NotEmpty(added.GetProperty("clientSecret").GetString());
        Assert.Contains("scp:shopping-cart", added.GetProperty("permissions").EnumerateArray().Select(p => p.GetString()));
        // Any errors from the list query become the failure message.
        Assert.False(listed.TryGetProperty("errors", out var errors), errors.ToString());
        // The list may hold other applications, so the one added here is picked out by its id.
        var application = listed.GetProperty("data").GetProperty("openIdApplications").EnumerateArray().Single(a => a.GetProperty("id").GetString() == id);
        Assert.Equal("Web shop", application.GetProperty("displayName").GetString());
        Assert.Equal("8", application.GetProperty("grants")[0].GetProperty("value").GetString());
        Assert.True(deleted.GetProperty("data").GetProperty("openIdApplicationDelete").GetProperty("success").GetBoolean());
        Assert.Equal(JsonValueKind.Null, after.GetProperty("data").GetProperty("openIdApplication").ValueKind);
    }

    [Fact]
    public async Task ApiClientsAreManagedOnlyByCompanyAdministrators()
    {
        var companyId = await app.CompanyIdAsync();
        // The Associate claim alone, without CompanyAdmin, must fail with AUTH_NOT_AUTHORIZED in
        // the first error's extensions.
        var token = await app.SignInAsync("associate", new Claim("Associate", companyId));

        var result = await app.GraphQLAsync("query($c: String!) { openIdApplications(companyId: $c) { id } }", new { c = companyId }, token, companyId);

        Assert.Equal("AUTH_NOT_AUTHORIZED", result.GetProperty("errors")[0].GetProperty("extensions").GetProperty("code").GetString());
    }

    [Fact]
    public async Task LegacyServerClientFollowsThePublicUrlsOfItsCompanies()
    {
        await using var legacy = await LegacyServerSetup.CreateAsync(app);
        var token = await app.SignInAsync("sysadmin", new Claim("SystemAdmin", "true"));
        // A random host name keeps the domain cache check below from passing because of another
        // test.
        var publicUrl = $"https://{Guid.NewGuid():N}.example.com";

        // companyUpdate takes the whole company, so name, server number, number and theme mode are
        // sent alongside the new publicUrl.
        var updated = await app.GraphQLAsync("mutation($i: CompanyUpdateInput!) { companyUpdate(input: $i) { publicUrl } }",
            new { i = new { id = legacy.Company.Id, name = "Test Company", legacyServerNumber = legacy.Server.Number, number = 1, publicUrl, themeMode = "LIGHT" } }, token);

        Assert.False(updated.TryGetProperty("errors", out var errors), errors.ToString());
        Assert.Equal(publicUrl, updated.GetProperty("data").GetProperty("companyUpdate").GetProperty("publicUrl").GetString());
        using var scope = app.Services.CreateScope();
        var applications = scope.ServiceProvider.GetRequiredService<IOpenIddictApplicationManager>();
        var client = await applications.FindByClientIdAsync(legacy.Server.Id);
        // After the update, the server's client must be confidential and must list the callback
        // under the new URL as a redirect URI.
        Assert.Equal(OpenIddictConstants.ClientTypes.Confidential, await applications.GetClientTypeAsync(client));
        Assert.Contains($"{publicUrl}/connect/login/callback", await applications.GetRedirectUrisAsync(client));
        // The domain cache must now know the new public URL.
        Assert.True(scope.ServiceProvider.GetRequiredService<CompanyDomainCache>().Has(publicUrl));
    }
}
