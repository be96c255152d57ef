/*
 * Checks two ways the previous version's data reaches this application, each against freshly
 * created PostgreSQL databases on the server DefaultConnection names. The first test builds the
 * program's start configuration with a v16 connection and expects a new application database to
 * hold the previous version's user and claim. The second adds settings to the running app's
 * configuration and seeds a previous-version database and a local HTTP server that both hold the
 * same legacy server and company. It then expects ImportLegacyServer to copy them and to ask that
 * server to delete them. Each test drops what it made in finally, even after a failed assertion.
 */
using System.Text.RegularExpressions;
using CalvaTra.Core;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Memory;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using StandIns.Version16;

namespace CalvaTra.Tests.PreviousVersion;

[Collection("app")]
public class PreviousVersionTests(AppFixture app)
{
    [Fact]
    public async Task StartCopiesThePreviousVersionsUsersIntoANewApplicationDatabase()
    {
        // The Guid in "N" format gives 32 hex digits, so each run gets its own database name and
        // repeated or parallel runs don't collide.
        var v16 = Connection($"calvatra_test_v16_{Guid.NewGuid():N}");
        // This database is never created here; the start-up path is expected to create it, which
        // is why cleanup drops it with "if exists".
        var application = Connection($"calvatra_test_app_{Guid.NewGuid():N}");
        try
        {
            await CreateV16DatabaseAsync(v16);
            var userId = Guid.NewGuid().ToString();
            // owned_by_legacy_server is set to a non-zero 3, so the later assertion shows the
            // value was copied over.
            await ExecuteAsync(v16, "insert into asp_net_users (id, user_name, normalized_user_name, owned_by_legacy_server, email_confirmed, phone_number_confirmed, two_factor_enabled, lockout_enabled, access_failed_count) values (@id, 'legacy', 'LEGACY', 3, true, false, false, true, 0)", ("id", userId));
            await ExecuteAsync(v16, "insert into asp_net_user_claims (user_id, claim_type, claim_value) values (@id, 'SystemAdmin', 'true')", ("id", userId));

            // What Program.cs does with its configuration at start.
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:DefaultConnection"] = application, ["ConnectionStrings:v16"] = v16 })
                .AddCoreConfiguration()
                .Build();

            // The test expects that building this configuration and opening the context leaves the
            // previous version's user in the new database; SingleAsync fails on none or several.
            await using var context = new ApplicationDbContext(configuration);
            var user = await context.Users.Include(u => u.Claims).SingleAsync();
            Assert.Equal((userId, "legacy", 3), (user.Id, user.UserName, user.OwnedByLegacyServer));
            // Claims are joined as type=value, so the expected "SystemAdmin=true" also proves
            // there is exactly one claim.
            Assert.Equal("SystemAdmin=true", string.Join(",", user.Claims.Select(c => $"{c.ClaimType}={c.ClaimValue}")));
        }
        finally
        {
            await DropDatabaseAsync(application);
            await DropDatabaseAsync(v16);
        }
    }

    [Fact]
    public async Task LegacyServerImportMovesItsCompaniesAndHasThePreviousServerDeleteThem()
    {
        // The test company's own connection string, found under its id; the seeded
        // previous-version company points at it.
        var companyConnection = app.Services.GetRequiredService<IConfiguration>().GetConnectionString(await app.CompanyIdAsync());
        var v16 = Connection($"calvatra_test_v16_{Guid.NewGuid():N}");
        var state = new Version16ServerState();
        // Port 0 lets the operating system pick a free port; the bound address is read back from
        // server.Urls below.
        await using var server = await Version16StandIn.StartAsync("http://127.0.0.1:0", state);
        // Laid over the program's settings; a configuration reload keeps them.
        var settings = new MemoryConfigurationSource { InitialData = new Dictionary<string, string> { ["Version16:Url"] = server.Urls.Single(), ["ConnectionStrings:v16"] = v16 } };
        // The cast works only because the registered configuration is also a builder, as
        // ConfigurationManager is, so adding a source changes the live configuration.
        var configuration = (IConfigurationBuilder)app.Services.GetRequiredService<IConfiguration>();
        // Added last, so its keys win over the same keys from earlier sources.
        configuration.Add(settings);
        // Next(1000, 100000) gives 1000 to 99999, making a clash with a legacy server number
        // already in the shared database unlikely.
        var (serverId, companyId, applicationId, number) = (Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Random.Shared.Next(1000, 100000));
        try
        {
            await CreateV16DatabaseAsync(v16);
            // The previous version's database: the account it gave this server, a legacy server with a
            // company and that company's web-store client; the previous server knows both.
            await ExecuteAsync(v16, "insert into asp_net_users (id, user_name, normalized_user_name, owned_by_legacy_server, email_confirmed, phone_number_confirmed, two_factor_enabled, lockout_enabled, access_failed_count) values (@id, 'SOLMEREN_VERSION_17', 'SOLMEREN_VERSION_17', 1, true, false, false, true, 0)", ("id", Guid.NewGuid().ToString()));
            await ExecuteAsync(v16, "insert into legacy_servers (id, number, port, shutdown_timeout, application, directory, startup, name, added, updated) values (@id, @number, 3996, 5000, 'cserve.exe', '/tmp', 'Manual', 'Old server', now(), now())", ("id", serverId), ("number", number));
            await ExecuteAsync(v16, "insert into companies (id, connection_string, legacy_server_number, number, name, added, updated) values (@id, @connection, @number, 1, 'Old company', now(), now())", ("id", companyId), ("connection", companyConnection), ("number", number));
            // The doubled braces yield literal braces, giving properties such as
            // {"WebStoreId":"<company id>"}, which ties the client to the seeded company.
            await ExecuteAsync(v16, "insert into open_iddict_applications (id, client_id, properties) values (@id, @id, @properties)", ("id", applicationId), ("properties", $"{{\"WebStoreId\":\"{companyId}\"}}"));
            // These dictionaries are what the previous server holds; the import is expected to
            // empty both.
            state.LegacyServers[serverId] = true;
            state.Companies[companyId] = "Old company";

            using var scope = app.Services.CreateScope();
            var result = await scope.ServiceProvider.GetRequiredService<PreviousVersionService>().ImportLegacyServer(serverId);

            // On failure the result's message becomes the assertion message.
            Assert.True(result.Success, result.Message);
            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            Assert.Equal(number, (await context.LegacyServers.SingleAsync(s => s.Id == serverId)).Number);
            Assert.Equal(number, (await context.Companies.SingleAsync(c => c.Id == companyId)).LegacyServerNumber);
            Assert.True(await context.Applications.AnyAsync(a => a.Id == applicationId));
            Assert.Empty(state.LegacyServers);
            Assert.Empty(state.Companies);
        }
        finally
        {
            // Removing the source restores the configuration the other tests in the "app"
            // collection see.
            configuration.Sources.Remove(settings);
            // A new scope, since the one in try may never have been created if setup failed.
            using var scope = app.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            await context.Companies.Where(c => c.Id == companyId).ExecuteDeleteAsync();
            await context.LegacyServers.Where(s => s.Id == serverId).ExecuteDeleteAsync();
            // Besides the seeded client, this also removes any application whose client id is the
            // server's id.
            await context.Applications.Where(a => a.Id == applicationId || a.ClientId == serverId).ExecuteDeleteAsync();
            await DropDatabaseAsync(v16);
        }
    }

    /// <summary>
    /// Keeps the host and credentials of DefaultConnection and swaps only the database;
    /// Connection("postgres") is the maintenance database used to create and drop the others.
    /// </summary>
    private string Connection(string database)
        => new NpgsqlConnectionStringBuilder(app.Services.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")) { Database = database }.ConnectionString;

    /// <summary>
    /// A previous-version application database with the tables its context maps; times are kept
    /// without time zone, as that version stored them.
    /// </summary>
    private async Task CreateV16DatabaseAsync(string connection)
    {
        // A database can't create itself, so the statement runs through the postgres database,
        // with the name double-quoted as an identifier.
        await ExecuteAsync(Connection("postgres"), $"create database \"{new NpgsqlConnectionStringBuilder(connection).Database}\"");
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:v16"] = connection }).Build();
        // The previous version's context is found by its full type name through reflection and
        // built with a configuration holding only ConnectionStrings:v16.
        var contextType = typeof(ApplicationDbContext).Assembly.GetType("CalvaTra.Core.Configuration.Database.Version16.ApplicationDbContext");
        await using var context = (DbContext)Activator.CreateInstance(contextType, configuration);
        // The whole create script runs as one command; every "timestamp with time zone" becomes
        // "without", except where lockout_end directly precedes it.
        await ExecuteAsync(connection, Regex.Replace(context.Database.GenerateCreateScript(), "(?<!lockout_end )timestamp with time zone", "timestamp without time zone"));
    }

    private async Task DropDatabaseAsync(string connection)
    {
        // Clearing the pools closes idle pooled connections to this database; "with (force)" ends
        // any sessions still open so the drop can go ahead.
        NpgsqlConnection.ClearAllPools();
        await ExecuteAsync(Connection("postgres"), $"drop database if exists \"{new NpgsqlConnectionStringBuilder(connection).Database}\" with (force)");
    }

    private static async Task ExecuteAsync(string connection, string sql, params (string Name, object Value)[] parameters)
    {
        await using var db = new NpgsqlConnection(connection);
        await db.OpenAsync();
        await using var command = new NpgsqlCommand(sql, db);
        foreach (var (name, value) in parameters)
        {
            command.Parameters.AddWithValue(name, value);
        }
        await command.ExecuteNonQueryAsync();
    }
}
