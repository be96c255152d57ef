/*
 * Drives the company GraphQL API end to end against the running app and a real PostgreSQL server:
 * adding, duplicating and restoring companies, applying a migration, listing, updating, uploading
 * a logo, verifying connections and claim-based access. Background jobs are queued by a mutation
 * and followed through a GraphQLSubscription opened before that mutation, so that no status event
 * is lost, until a FINISHED or ERROR event for the new company id arrives. Helpers reach
 * PostgreSQL directly through Npgsql to see whether a database exists or how many ledger rows it
 * holds, reusing the app's DefaultConnection with only the database swapped. Each test that
 * creates a database gives it a fresh name and deletes the company with its database at the end.
 */
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.Core.Modules.Configuration.Users.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace CalvaTra.Tests.Companies;

/// <summary>
/// xUnit runs classes of one collection one after another and shares its fixture, so these tests
/// see the same app and shared company as the other "app" classes; changes to that company must
/// leave it as they expect.
/// </summary>
[Collection("app")]
public class CompanyTests(AppFixture app)
{
    /// <summary>
    /// Passed with the user name when signing in; tests holding this claim reach the admin-only
    /// company mutations.
    /// </summary>
    private static readonly Claim SystemAdmin = new("SystemAdmin", "true");
    /// <summary>
    /// Upper bound for each wait on a subscription event, since the add, duplicate, restore and
    /// backup jobs run in the background.
    /// </summary>
    private static readonly TimeSpan JobTimeout = TimeSpan.FromMinutes(3);

    /// <summary>
    /// New databases land on the app's own server with its credentials; the result is sent as a
    /// GraphQL variable and also turned into an Npgsql connection string by ToString.
    /// </summary>
    private PostgresConnectionInfo Connection(string database) =>
        new(app.Services.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")) { Database = database };

    /// <summary>
    /// Connects to the "postgres" database, not the one checked, because that one may already be
    /// dropped; datname is unique, so the count is 1 or 0.
    /// </summary>
    private async Task<bool> DatabaseExistsAsync(string database)
    {
        await using var connection = new NpgsqlConnection(Connection("postgres").ToString());
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand("SELECT count(*) FROM pg_database WHERE datname = @name", connection);
        command.Parameters.AddWithValue("name", database);
        // count(*) comes back as a PostgreSQL bigint, hence the cast to long.
        return (long)await command.ExecuteScalarAsync() == 1;
    }

    /// <summary>
    /// The rows of the ledger, named without its schema as the ledger SQL does.
    /// </summary>
    private async Task<long> LedgerEntriesAsync(string database)
    {
        // Opens the company database directly rather than through the app, so the count reflects
        // what is stored there.
        await using var connection = new NpgsqlConnection(Connection(database).ToString());
        await connection.OpenAsync();
        return (long)await new NpgsqlCommand("SELECT count(*) FROM ledger_entries", connection).ExecuteScalarAsync();
    }

    /// <summary>
    /// The first segment of the first error's path is the top-level field that failed, e.g.
    /// "companyAdd"; it throws when the answer holds no errors, so an unexpected success fails the
    /// test.
    /// </summary>
    private static string ErrorPath(JsonElement result) => result.GetProperty("errors")[0].GetProperty("path")[0].GetString();

    [Fact]
    public async Task AddedCompanyIsCreatedRenamedAndDeletedWithItsDatabase()
    {
        var token = await app.SignInAsync("sysadmin", SystemAdmin);
        // Subscribed before the mutation so no status of the queued job is missed; disposal closes
        // the socket when the test ends.
        await using var statuses = await GraphQLSubscription.StartAsync(app, "subscription { companyAddStatuses { companyId eventId log } }", token);
        // The "N" format gives 32 hex digits without dashes, e.g. calvatra_test_3f2a…, a valid
        // name that cannot clash with databases from earlier runs.
        var database = $"calvatra_test_{Guid.NewGuid():N}";

        // The mutation returns at once with the new id and eventId "QUEUED"; the database is built
        // afterwards by the job.
        var added = await app.GraphQLAsync("mutation($c: PostgresConnectionInfoInput!) { companyAdd(names: {name: \"Added Co\", shortName: \"Added\", initials: \"AC\"}, seedData: [], connection: $c, legacyServerId: \"\", number: 7) { companyId eventId } }",
            new { c = Connection(database) }, token);
        var companyId = added.GetProperty("data").GetProperty("companyAdd").GetProperty("companyId").GetString();
        Assert.Equal("QUEUED", added.GetProperty("data").GetProperty("companyAdd").GetProperty("eventId").GetString());

        // companyAddStatuses sends an array and only its first element is read; events of other
        // companies and intermediate steps are skipped, and ERROR also ends the wait so a failed
        // job does not run into the timeout.
        var last = await statuses.NextAsync(d => d.GetProperty("companyAddStatuses")[0] is var s && s.GetProperty("companyId").GetString() == companyId
            && s.GetProperty("eventId").GetString() is "FINISHED" or "ERROR", JobTimeout);
        // Checking the final event turns an ERROR into a failure here.
        Assert.Equal("FINISHED", last.GetProperty("companyAddStatuses")[0].GetProperty("eventId").GetString());
        // The company argument selects which company the query runs for, so the name is read back
        // for the new company.
        var info = await app.GraphQLAsync("{ companyInfo { name } }", token: token, company: companyId);
        Assert.Equal("Added Co", info.GetProperty("data").GetProperty("companyInfo").GetProperty("name").GetString());

        var renamed = $"{database}_renamed";
        // The answer is not inspected; the rename is checked on the server itself.
        await app.GraphQLAsync("mutation($id: String!, $name: String!) { companyDatabaseRename(companyId: $id, name: $name) { id } }", new { id = companyId, name = renamed }, token);
        Assert.True(await DatabaseExistsAsync(renamed));

        // With deleteDatabase true the database goes too, checked under its renamed name.
        var deleted = await app.GraphQLAsync("mutation($id: String!) { companyDelete(id: $id, deleteDatabase: true) { companyId } }", new { id = companyId }, token);
        Assert.Equal(companyId, deleted.GetProperty("data").GetProperty("companyDelete").GetProperty("companyId").GetString());
        Assert.False(await DatabaseExistsAsync(renamed));
        // A null result shows no company by that name is found after the delete.
        var byName = await app.GraphQLAsync("{ companyByName(name: \"added co\") { id } }", token: token);
        Assert.Equal(JsonValueKind.Null, byName.GetProperty("data").GetProperty("companyByName").ValueKind);
    }

    [Fact]
    public async Task DuplicatedCompanyCopiesTheDatabaseOfItsSource()
    {
        var source = await app.CompanyIdAsync();
        var token = await app.SignInAsync("sysadmin", SystemAdmin);
        // companyDuplicateStatus sends a single object, not an array as the add and restore
        // subscriptions do, so the predicate reads it directly.
        await using var statuses = await GraphQLSubscription.StartAsync(app, "subscription { companyDuplicateStatus { companyId eventId log } }", token);
        var database = $"calvatra_test_{Guid.NewGuid():N}";

        // The source is the shared test company; number 8 keeps clear of the numbers used by the
        // other tests.
        var queued = await app.GraphQLAsync("mutation($s: String!, $c: PostgresConnectionInfoInput!) { companyDuplicate(sourceCompanyId: $s, number: 8, legacyServerId: \"\", name: {name: \"Copy Co\", shortName: \"Copy\", initials: \"CC\"}, connection: $c) { companyId } }",
            new { s = source, c = Connection(database) }, token);
        var companyId = queued.GetProperty("data").GetProperty("companyDuplicate").GetProperty("companyId").GetString();

        var last = await statuses.NextAsync(d => d.GetProperty("companyDuplicateStatus") is var s && s.GetProperty("companyId").GetString() == companyId
            && s.GetProperty("eventId").GetString() is "FINISHED" or "ERROR", JobTimeout);
        Assert.Equal("FINISHED", last.GetProperty("companyDuplicateStatus").GetProperty("eventId").GetString());
        var info = await app.GraphQLAsync("{ companyInfo { name } }", token: token, company: companyId);
        Assert.Equal("Copy Co", info.GetProperty("data").GetProperty("companyInfo").GetProperty("name").GetString());
        // The query fails if the copy lacks ledger_entries, so zero means the table exists in the
        // copy with no rows.
        Assert.Equal(0L, await LedgerEntriesAsync(database));

        // Cleanup; only the database's removal is checked.
        await app.GraphQLAsync("mutation($id: String!) { companyDelete(id: $id, deleteDatabase: true) { companyId } }", new { id = companyId }, token);
        Assert.False(await DatabaseExistsAsync(database));
    }

    [Fact]
    public async Task CompanyAddedFromABackupHoldsTheBackedUpData()
    {
        var source = await app.CompanyIdAsync();
        var token = await app.SignInAsync("sysadmin", SystemAdmin);
        // The backup service is resolved from its own scope, and the backup is awaited there so it
        // is done before the list is read.
        using (var scope = app.Services.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<CompanyBackupsService>().RunBackupNowAsync(source);
        }
        var backups = await app.GraphQLAsync("query($id: String) { companyBackups(companyId: $id) { name companyId } }", new { id = source }, token);
        // The first listed backup of the source is the one restored.
        var backupName = backups.GetProperty("data").GetProperty("companyBackups")[0].GetProperty("name").GetString();
        await using var statuses = await GraphQLSubscription.StartAsync(app, "subscription { companyRestoreStatuses { companyId eventId log } }", token);
        var database = $"calvatra_test_{Guid.NewGuid():N}";

        // companyBackupId receives the source company id, naming whose backups hold backupName.
        var queued = await app.GraphQLAsync("mutation($c: PostgresConnectionInfoInput!, $b: String!, $s: String) { companyAddWithBackup(names: {name: \"Restored Co\", shortName: \"Restored\", initials: \"RC\"}, connection: $c, legacyServerId: \"\", number: 9, backupName: $b, companyBackupId: $s) { companyId } }",
            new { c = Connection(database), b = backupName, s = source }, token);
        var companyId = queued.GetProperty("data").GetProperty("companyAddWithBackup").GetProperty("companyId").GetString();

        // companyRestoreStatuses sends an array like the add statuses; the same FINISHED-or-ERROR
        // rule ends the wait.
        var last = await statuses.NextAsync(d => d.GetProperty("companyRestoreStatuses")[0] is var s && s.GetProperty("companyId").GetString() == companyId
            && s.GetProperty("eventId").GetString() is "FINISHED" or "ERROR", JobTimeout);
        Assert.Equal("FINISHED", last.GetProperty("companyRestoreStatuses")[0].GetProperty("eventId").GetString());
        var info = await app.GraphQLAsync("{ companyInfo { name } }", token: token, company: companyId);
        Assert.Equal("Restored Co", info.GetProperty("data").GetProperty("companyInfo").GetProperty("name").GetString());

        // Cleanup; the restored database must be dropped with the company.
        await app.GraphQLAsync("mutation($id: String!) { companyDelete(id: $id, deleteDatabase: true) { companyId } }", new { id = companyId }, token);
        Assert.False(await DatabaseExistsAsync(database));
    }

    [Fact]
    public async Task AppliedMigrationIsBackedUpFirstAndReportsItsSteps()
    {
        var companyId = await app.CompanyIdAsync();
        var token = await app.SignInAsync("sysadmin", SystemAdmin);
        string newest;
        using (var scope = app.Services.CreateScope())
        {
            // EF Core lists a context's migrations in order, so Last is the newest one defined for
            // company databases.
            await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(companyId);
            newest = context.Database.GetMigrations().Last();
        }
        // companyMigrationStatus sends bare status strings; subscribed before the mutation so the
        // first one is not missed.
        await using var statuses = await GraphQLSubscription.StartAsync(app, "subscription { companyMigrationStatus }", token);

        var applied = await app.GraphQLAsync("mutation($id: String!, $m: String!) { companyMigrationApply(companyId: $id, migration: $m) { id status companyId } }", new { id = companyId, m = newest }, token);

        // The mutation only queues the work and answers PENDING.
        Assert.Equal("PENDING", applied.GetProperty("data").GetProperty("companyMigrationApply").GetProperty("status").GetString());
        // Taking every event in turn checks their order: the backup starts and completes as the
        // first reported steps; the test stops there.
        Assert.Equal("BACKING_UP", (await statuses.NextAsync(_ => true, JobTimeout)).GetProperty("companyMigrationStatus").GetString());
        Assert.Equal("BACKED", (await statuses.NextAsync(_ => true, JobTimeout)).GetProperty("companyMigrationStatus").GetString());
    }

    [Fact]
    public async Task CompanyListsFollowTheUsersClaims()
    {
        var companyId = await app.CompanyIdAsync();
        // The Associate claim carries the company id; the stranger signs in with no claims at all.
        var associate = await app.SignInAsync("associate", new Claim("Associate", companyId));
        var stranger = await app.SignInAsync("stranger");
        var admin = await app.SignInAsync("sysadmin", SystemAdmin);

        var ofAssociate = await app.GraphQLAsync("{ companies { id } }", token: associate);
        var ofStranger = await app.GraphQLAsync("{ companies { id } }", token: stranger);
        // companyNextNumber exceeds 1 because the shared company already holds number 1.
        var numbers = await app.GraphQLAsync("{ companyNextNumber(legacyServerId: \"none\") { number } companiesNotLinked { id } }", token: admin);

        Assert.Contains(ofAssociate.GetProperty("data").GetProperty("companies").EnumerateArray(), c => c.GetProperty("id").GetString() == companyId);
        Assert.DoesNotContain(ofStranger.GetProperty("data").GetProperty("companies").EnumerateArray(), c => c.GetProperty("id").GetString() == companyId);
        Assert.True(numbers.GetProperty("data").GetProperty("companyNextNumber").GetProperty("number").GetInt32() > 1);
        Assert.Contains(numbers.GetProperty("data").GetProperty("companiesNotLinked").EnumerateArray(), c => c.GetProperty("id").GetString() == companyId);
    }

    [Fact]
    public async Task CompanyAdministratorUpdatesSettingsAndTheme()
    {
        var companyId = await app.CompanyIdAsync();
        // CreateUserAsync is used here because the user's Id is needed later for the theme lookup.
        var user = await app.CreateUserAsync("admin", new Claim("CompanyAdmin", companyId));
        var token = await app.SignInAsync(user);

        // Name "Test Company", number 1 and legacy number 0 are kept as other tests expect for the
        // shared company; only short name, URL and theme change.
        var updated = await app.GraphQLAsync("mutation($i: CompanyUpdateInput!) { companyUpdate(input: $i) { clientAppUrl number } }",
            new { i = new { id = companyId, name = "Test Company", shortName = "Tested", initials = "TC", legacyServerNumber = 0, number = 1, clientAppUrl = "https://app.example.com", themeName = "green", themeMode = "DARK" } }, token, companyId);
        // Number 1 on legacy server 0 belongs to the shared company, so it is reported invalid for
        // the company "other".
        var setup = await app.GraphQLAsync("{ systemSetup { shortName } companyNumberValid(legacyServerNumber: 0, number: 1, companyId: \"other\") }", token: token, company: companyId);

        // The errors are shown as the failure message when the update is refused.
        Assert.False(updated.TryGetProperty("errors", out var errors), errors.ToString());
        Assert.Equal("https://app.example.com", updated.GetProperty("data").GetProperty("companyUpdate").GetProperty("clientAppUrl").GetString());
        // systemSetup answers a list; its first entry shows the short name just set.
        Assert.Equal("Tested", setup.GetProperty("data").GetProperty("systemSetup")[0].GetProperty("shortName").GetString());
        Assert.False(setup.GetProperty("data").GetProperty("companyNumberValid").GetBoolean());
        using var scope = app.Services.CreateScope();
        // The theme named in the update is what the service returns for this user in this company.
        var theme = await scope.ServiceProvider.GetRequiredService<UserThemeConfigurationService>().GetThemeForUser(user.Id, companyId);
        Assert.Equal("green", theme.Name);
    }

    [Fact]
    public async Task CompanyLogoIsStoredInTheSetupRecord()
    {
        var companyId = await app.CompanyIdAsync();
        var token = await app.SignInAsync("admin", new Claim("CompanyAdmin", companyId));
        // Arbitrary bytes, compared byte for byte with what is stored.
        var logo = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
        // Multipart GraphQL upload: "operations" holds the query with a null file, "map" links
        // part "0" to variables.file, and part "0" carries the bytes.
        using var form = new MultipartFormDataContent
        {
            { new StringContent(JsonSerializer.Serialize(new { query = "mutation($id: String!, $file: Upload!) { companyLogoUpload(companyId: $id, file: $file) { id } }", variables = new { id = companyId, file = (string)null } })), "operations" },
            { new StringContent("{\"0\": [\"variables.file\"]}"), "map" },
            { new ByteArrayContent(logo), "0", "logo.png" }
        };
        // Built by hand because the body is multipart; bearer token and company go into headers.
        using var request = new HttpRequestMessage(HttpMethod.Post, "/graphql") { Content = form };
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        request.Headers.Add("GraphQL-Preflight", "1");
        // The company is chosen here through the CompanyId cookie.
        request.Headers.Add("Cookie", $"CompanyId={companyId}");

        var response = await app.CreateClient().SendAsync(request);

        // Only checks that the answer mentions the company id.
        Assert.Contains(companyId, await response.Content.ReadAsStringAsync());
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(companyId);
        // The setup record has Id "#"; SingleAsync fails unless exactly one such row exists.
        Assert.Equal(logo, (await context.SystemSetup.SingleAsync(s => s.Id == "#")).Logo);
    }

    [Fact]
    public async Task ConnectionIsVerifiedAgainstTheServer()
    {
        var token = await app.SignInAsync("sysadmin", SystemAdmin);
        // Points at the "postgres" database with the app's own credentials, so it should connect.
        var good = Connection("postgres");
        const string query = "mutation($s: String!, $d: String!, $p: Int!, $u: String!, $w: String!) { companyConnectionStringVerify(server: $s, database: $d, port: $p, userId: $u, password: $w) { success message } }";

        var accepted = await app.GraphQLAsync(query, new { s = good.Server, d = good.Database, p = good.Port, u = good.UserId, w = good.Password }, token);
        // Identical except for the password, so only that can explain the refusal.
        var refused = await app.GraphQLAsync(query, new { s = good.Server, d = good.Database, p = good.Port, u = good.UserId, w = "wrong" }, token);

        Assert.True(accepted.GetProperty("data").GetProperty("companyConnectionStringVerify").GetProperty("success").GetBoolean());
        Assert.False(refused.GetProperty("data").GetProperty("companyConnectionStringVerify").GetProperty("success").GetBoolean());
        Assert.NotEmpty(refused.GetProperty("data").GetProperty("companyConnectionStringVerify").GetProperty("message").GetString());
    }

    /// <summary>
    /// Both the add and the update are tried with number 65; each must fail at its own field and
    /// leave the shared company unchanged.
    /// </summary>
    [Theory]
    [InlineData("companyAdd", "mutation($c: PostgresConnectionInfoInput!) { companyAdd(names: {name: \"Big Co\"}, seedData: [], connection: $c, legacyServerId: \"\", number: 65) { companyId } }")]
    [InlineData("companyUpdate", "mutation($id: String!) { companyUpdate(input: {id: $id, name: \"Big Co\", legacyServerNumber: 0, number: 65, themeMode: LIGHT}) { id } }")]
    public async Task CompanyNumberAbove64IsRefused(string field, string mutation)
    {
        var companyId = await app.CompanyIdAsync();
        var token = await app.SignInAsync("sysadmin", SystemAdmin);

        // One variables object serves both mutations; the "unused" database is never created since
        // the add is refused.
        var result = await app.GraphQLAsync(mutation, new { c = Connection("unused"), id = companyId }, token);

        Assert.Equal(field, ErrorPath(result));
        var company = await app.GraphQLAsync("query($id: String!) { company(id: $id) { number name } companyByName(name: \"Big Co\") { id } }", new { id = companyId }, token);
        // Still number 1 and named "Test Company", and no "Big Co" exists, so neither mutation
        // wrote anything.
        Assert.Equal(1, company.GetProperty("data").GetProperty("company").GetProperty("number").GetInt32());
        Assert.Equal("Test Company", company.GetProperty("data").GetProperty("company").GetProperty("name").GetString());
        Assert.Equal(JsonValueKind.Null, company.GetProperty("data").GetProperty("companyByName").ValueKind);
    }

    [Fact]
    public async Task CompanyAdministratorReachesOnlyItsOwnCompany()
    {
        var companyId = await app.CompanyIdAsync();
        // The CompanyAdmin claim carries the shared company's id.
        var token = await app.SignInAsync("admin", new Claim("CompanyAdmin", companyId));

        var own = await app.GraphQLAsync("query($id: String!) { company(id: $id) { id } }", new { id = companyId }, token, companyId);
        var other = await app.GraphQLAsync("{ company(id: \"other-company\") { id } }", token: token, company: companyId);
        // Deleting even its own company, and keeping the database, is refused to a company
        // administrator.
        var delete = await app.GraphQLAsync("mutation($id: String!) { companyDelete(id: $id, deleteDatabase: false) { companyId } }", new { id = companyId }, token, companyId);

        Assert.Equal(companyId, own.GetProperty("data").GetProperty("company").GetProperty("id").GetString());
        // Another company's id gives an error at the company field and null data.
        Assert.Equal("company", ErrorPath(other));
        Assert.Equal(JsonValueKind.Null, other.GetProperty("data").GetProperty("company").ValueKind);
        Assert.Equal("AUTH_NOT_AUTHORIZED", delete.GetProperty("errors")[0].GetProperty("extensions").GetProperty("code").GetString());
    }

    [Fact]
    public async Task CompanyProfileIsReadFromTheSetupRecord()
    {
        var companyId = await app.CompanyIdAsync();
        // A user with no claims, to show the profile needs no admin rights.
        var token = await app.SignInAsync("user");

        var result = await app.GraphQLAsync("{ companyInfo { name } }", token: token, company: companyId);

        Assert.Equal("Test Company", result.GetProperty("data").GetProperty("companyInfo").GetProperty("name").GetString());
    }
}
