/*
 * Drives the Plaid integration end to end for the test company through the shared "app" fixture.
 * The first test inserts a general-ledger account and enables the "financial"/"plaid" integration
 * in Sandbox. It then uses GraphQL to get a link token, exchange a public token, list the remote
 * accounts and stored connections, link the ledger account to the remote Checking account, and
 * read its transactions. The second test enables the integration without an environment and
 * expects the client factory to refuse to build a client.
 */
using System.Security.Claims;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Accounts;
using CalvaTra.Integrations.Hosted.Plaid;
using CalvaTra.Integrations.Hosted.Plaid.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Integrations;

[Collection("app")]
public class PlaidTests(AppFixture app)
{
    /// <summary>
    /// Inserts a ledger account row through a company scope and returns its id so the GraphQL calls
    /// can name it. NextInt64's upper bound is exclusive, so ids run from 100000 to 999998, which
    /// keeps runs sharing the fixture's database apart.
    /// </summary>
    private async Task<long> GlAccountAsync(string companyId)
    {
        var id = Random.Shared.NextInt64(100000, 999999);
        await using var scope = app.CompanyScope(companyId);
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContext();
        context.GlAccount.Add(new GlAccount { Id = id, Name = "Operating bank account" });
        await context.SaveChangesAsync();
        return id;
    }

    [Fact]
    public async Task PlaidLinksABankAccountAndReadsItsTransactions()
    {
        var companyId = await app.CompanyIdAsync();
        var token = await app.SignInAsync("plaid", new Claim("CompanyAdmin", companyId));
        var accountId = await GlAccountAsync(companyId);
        // Held with await using, so whatever the fixture returns is disposed when the test ends.
        await using var _ = await app.EnableIntegrationAsync(companyId, "financial", "plaid",
            new PlaidConfig { ClientId = "client", Secret = "secret", Environment = Going.Plaid.Environment.Sandbox });

        // Sandbox link tokens carry the link-sandbox- prefix, so this assert also shows the
        // configured Sandbox environment was used.
        var link = await app.GraphQLAsync("{ linkToken }", token: token, company: companyId);
        Assert.StartsWith("link-sandbox-", link.GetProperty("data").GetProperty("linkToken").GetString());

        // The fixed public token is exchanged against the ledger account; the returned
        // bankAccessToken is what the later queries pass as accessToken.
        var exchanged = await app.GraphQLAsync("mutation($a: Long!) { processPublicToken(publicToken: \"public-sandbox-1\", accountId: $a) { bankAccessToken } }",
            new { a = accountId }, token, companyId);
        var accessToken = exchanged.GetProperty("data").GetProperty("processPublicToken").GetProperty("bankAccessToken").GetString();

        // One request lists the accounts behind the access token and the company's stored
        // connections; the new token must appear among the connections, which shows the exchange
        // stored it.
        var accounts = await app.GraphQLAsync("query($t: String!) { plaidBankAccounts(accessToken: $t) { accountId name } plaidConnections { token } }",
            new { t = accessToken }, token, companyId);
        // Single throws unless exactly one remote account is named Checking.
        var checking = accounts.GetProperty("data").GetProperty("plaidBankAccounts").EnumerateArray().Single(a => a.GetProperty("name").GetString() == "Checking");
        Assert.Contains(accounts.GetProperty("data").GetProperty("plaidConnections").EnumerateArray(), c => c.GetProperty("token").GetString() == accessToken);

        // Links the ledger account to the remote Checking account's id, because the transactions
        // query below is given only the ledger account id.
        await app.GraphQLAsync("mutation($a: Long!, $r: String!) { glAccountUpdateAccountId(accountId: $a, remoteAccountId: $r) { bankAccountId } }",
            new { a = accountId, r = checking.GetProperty("accountId").GetString() }, token, companyId);
        var transactions = await app.GraphQLAsync("query($a: Long!) { plaidTransactions(accountId: $a) { id date amount } }", new { a = accountId }, token, companyId);

        var dates = transactions.GetProperty("data").GetProperty("plaidTransactions").EnumerateArray().Select(t => t.GetProperty("date").GetDateTime()).ToList();
        // Expects 29 transactions, each dated from 28 days back to today, both ends inclusive;
        // with today as the 30th, dates must fall between the 2nd and the 30th.
        Assert.Equal(29, dates.Count);
        Assert.All(dates, d => Assert.InRange(d.Date, DateTime.Today.AddDays(-28), DateTime.Today));
    }

    [Fact]
    public async Task PlaidWithoutEnvironmentIsRefused()
    {
        var companyId = await app.CompanyIdAsync();
        await using var _ = await app.EnableIntegrationAsync(companyId, "financial", "plaid", new PlaidConfig { ClientId = "client", Secret = "secret" });

        await using var scope = app.CompanyScope(companyId);
        // GetClient is synchronous, and Assert.Throws needs the exact type, so only a plain
        // Exception passes; a subclass would fail the test.
        var error = Assert.Throws<Exception>(() => scope.ServiceProvider.GetRequiredService<PlaidClientFactory>().GetClient());

        Assert.Equal("Plaid environment must be specified in the integration configuration.", error.Message);
    }
}
