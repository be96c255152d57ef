/*
 * Tests of company backups, run against the shared fixture host: each test builds a SmallCompany
 * (its own PostgreSQL database, legacy server row and company row), signs in as that company's
 * CompanyAdmin or as a SystemAdmin, then drives the backup GraphQL operations and the download
 * endpoint. Results are checked in the backups folder on disk or in the company database. Backups
 * and restores finish in the background, so the tests wait for them either by polling through
 * WaitForAsync or through the restore-status subscription in RestoreAsync. Each SmallCompany is
 * disposed at the end of its test, which removes its rows, its database and its backups folder.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using CalvaTra.Tests.Companies;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace CalvaTra.Tests.Backups;

/// <summary>
/// xUnit does not run tests of one collection in parallel, so the tests here run one after another
/// while sharing one AppFixture.
/// </summary>
[Collection("app")]
public class BackupsTests(AppFixture app)
{
    /// <summary>
    /// A backup file in the form the server reads: comment lines with a metadata header, whose
    /// third line is JSON with a null CompanyId and the company name the upload test expects,
    /// followed by SQL that creates the table "restored" with one row.
    /// </summary>
    private const string UploadedBackup = "-- <SOLMEREN_METADATA>\n-- 2024-01-02T03:04:05\n-- {\"CompanyId\":null,\"CompanyName\":\"Uploaded Company\"}\n-- </SOLMEREN_METADATA>\n"
                                          + "CREATE TABLE restored (name text);\nINSERT INTO restored VALUES ('from the backup');\n";

    /// <summary>
    /// The root of the backups folder: company backups go into a subfolder named by the company id
    /// (see SmallCompany.BackupsFolder), and tax-form backups go into "tax-forms".
    /// </summary>
    private string BackupsFolder => app.Services.GetRequiredService<IConfiguration>()["Backups:Path"];

    [Fact]
    public async Task BackupRunsIntoTheCompanyFolderAndDownloads()
    {
        await using var company = await SmallCompany.CreateAsync(app);
        var token = await app.SignInAsync("backups", new Claim("CompanyAdmin", company.Id));

        var run = await app.GraphQLAsync("mutation($c: String) { companyBackupRun(companyId: $c) { success } }", new { c = company.Id }, token);
        Assert.True(run.GetProperty("data").GetProperty("companyBackupRun").GetProperty("success").GetBoolean());
        // The file is picked by pg_dump's closing line, so a file still being written is not
        // taken. Until then the probe returns null or SingleOrDefault throws, and WaitForAsync
        // keeps polling.
        var backup = await WaitForAsync(() => Directory.Exists(company.BackupsFolder)
            ? Directory.GetFiles(company.BackupsFolder).SingleOrDefault(f => File.ReadAllText(f).Contains("PostgreSQL database dump complete"))
            : null);

        var listed = await app.GraphQLAsync("query($c: String) { companyBackups(companyId: $c) { name companyId companyName } }", new { c = company.Id }, token);
        var entry = listed.GetProperty("data").GetProperty("companyBackups").EnumerateArray().Single();
        Assert.Equal((Path.GetFileName(backup), company.Id, "Backup test company"),
            (entry.GetProperty("name").GetString(), entry.GetProperty("companyId").GetString(), entry.GetProperty("companyName").GetString()));

        var response = await SendAsync(HttpMethod.Get, $"/api/Backups/download?backupName={Path.GetFileName(backup)}&companyId={company.Id}", token, company.Id);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The downloaded file must start with the metadata header, and its third line, "-- " plus
        // JSON, must carry this company's id; the [3..] slice strips that prefix.
        var lines = (await response.Content.ReadAsStringAsync()).Split('\n');
        Assert.Equal("-- <SOLMEREN_METADATA>", lines[0]);
        Assert.Equal(company.Id, JsonDocument.Parse(lines[2][3..]).RootElement.GetProperty("CompanyId").GetString());
        // A COPY line for backup_check shows that the dump holds the company's table data and not
        // only its schema.
        Assert.Contains(lines, l => l.StartsWith("COPY public.backup_check"));
    }

    [Fact]
    public async Task UploadedBackupRestoresTheCompanyDatabaseAndIsDeleted()
    {
        await using var company = await SmallCompany.CreateAsync(app);
        var token = await app.SignInAsync("backups", new Claim("CompanyAdmin", company.Id));

        // The file variable is null in the operations JSON; the multipart "map" part fills it with
        // the uploaded file.
        var upload = await UploadAsync("mutation($file: Upload!, $c: String) { companyBackupUpload(file: $file, companyId: $c) { name companyName } }",
            new { file = (object)null, c = company.Id }, "uploaded.sql", UploadedBackup, token);
        Assert.Equal("Uploaded Company", upload.GetProperty("data").GetProperty("companyBackupUpload").GetProperty("companyName").GetString());
        var name = await app.GraphQLAsync("query($c: String) { companyBackupName(backupName: \"uploaded.sql\", companyId: $c) }", new { c = company.Id }, token);
        Assert.Equal("Uploaded Company", name.GetProperty("data").GetProperty("companyBackupName").GetString());
        // An admin of some other, random company id must get null for the same backup name, so the
        // backup is hidden outside its company.
        var otherCompanyAdmin = await app.SignInAsync("backups", new Claim("CompanyAdmin", Guid.NewGuid().ToString()));
        var hidden = await app.GraphQLAsync("query($c: String) { companyBackupName(backupName: \"uploaded.sql\", companyId: $c) }", new { c = company.Id }, otherCompanyAdmin);
        Assert.Equal(JsonValueKind.Null, hidden.GetProperty("data").GetProperty("companyBackupName").ValueKind);

        await app.GraphQLAsync("mutation($c: String, $b: String) { companyBackupRestore(backupName: $b, companyId: $c) { success } }", new { c = company.Id, b = "uploaded.sql" }, token);
        // QueryAsync throws until the restore has created the "restored" table, and WaitForAsync
        // swallows that error while it retries.
        Assert.Equal("from the backup", await WaitForAsync(() => company.QueryAsync("select name from restored")));

        await app.GraphQLAsync("mutation($c: String, $b: String) { companyBackupDelete(companyId: $c, backupName: $b) { success } }", new { c = company.Id, b = "uploaded.sql" }, token);
        Assert.False(File.Exists(Path.Combine(company.BackupsFolder, "uploaded.sql")));
    }

    [Fact]
    public async Task TaxFormsBackupIsUploadedAndRestoredToTheCompaniesOfALegacyServer()
    {
        await using var company = await SmallCompany.CreateAsync(app);
        // Tax-form operations are not tied to one company, so this test signs in as a system
        // admin.
        var token = await app.SignInAsync("backups", new Claim("SystemAdmin", "true"));
        var name = $"tax-forms-{Guid.NewGuid():N}.sql";
        try
        {
            var upload = await UploadAsync("mutation($file: Upload!) { companyBackupTaxFormsUpload(file: $file) { name } }",
                new { file = (object)null }, name, "CREATE TABLE tax_forms (form text);\nINSERT INTO tax_forms VALUES ('1099');\n", token);
            Assert.Equal(name, upload.GetProperty("data").GetProperty("companyBackupTaxFormsUpload").GetProperty("name").GetString());

            // The restore is aimed at a legacy server, and the SmallCompany is the one company
            // with that server's number, so the table must appear in its database.
            var restore = await app.GraphQLAsync("mutation($b: String, $s: String) { companyBackupTaxFormsRestore(backupName: $b, legacyServerId: $s) }",
                new { b = name, s = company.LegacyServerId }, token);

            Assert.True(restore.GetProperty("data").GetProperty("companyBackupTaxFormsRestore").GetBoolean());
            Assert.Equal("1099", await company.QueryAsync("select form from tax_forms"));
        }
        finally
        {
            // The tax-forms file lies outside the company's folder, so disposing SmallCompany does
            // not remove it; it is deleted here.
            File.Delete(Path.Combine(BackupsFolder, "tax-forms", name));
        }
    }

    [Fact]
    public async Task BackupNamesLeadingOutOfTheBackupsFolderAreRefused()
    {
        await using var company = await SmallCompany.CreateAsync(app);
        var token = await app.SignInAsync("backups", new Claim("CompanyAdmin", company.Id));
        // The target sits in the root backups folder, so "../name" taken from the company's own
        // subfolder points at it.
        var outside = Path.Combine(BackupsFolder, $"{company.Id}-outside.sql");
        var name = $"../{Path.GetFileName(outside)}";
        Directory.CreateDirectory(BackupsFolder);
        await File.WriteAllTextAsync(outside, UploadedBackup);
        try
        {
            // All three entry points (delete, name lookup and download) are tried with the
            // escaping name, and all of them must refuse it.
            var delete = await app.GraphQLAsync("mutation($c: String, $b: String) { companyBackupDelete(companyId: $c, backupName: $b) { success } }", new { c = company.Id, b = name }, token);
            var backupName = await app.GraphQLAsync("query($c: String, $b: String!) { companyBackupName(backupName: $b, companyId: $c) }", new { c = company.Id, b = name }, token);
            var download = await SendAsync(HttpMethod.Get, $"/api/Backups/download?backupName={Uri.EscapeDataString(name)}&companyId={company.Id}", token, company.Id);

            Assert.Equal(JsonValueKind.Null, backupName.GetProperty("data").GetProperty("companyBackupName").ValueKind);
            Assert.True(delete.TryGetProperty("errors", out _));
            Assert.NotEqual(HttpStatusCode.OK, download.StatusCode);
            // The file must survive the delete attempt.
            Assert.True(File.Exists(outside));
        }
        finally
        {
            File.Delete(outside);
        }
    }

    [Fact]
    public async Task RestoreOfAMissingBackupLeavesTheDatabaseAsItWas()
    {
        await using var company = await SmallCompany.CreateAsync(app);
        var token = await app.SignInAsync("backups", new Claim("SystemAdmin", "true"));

        // A missing backup must end with ERROR, and backup_check must still hold its row.
        Assert.Equal("ERROR", await RestoreAsync(company, "missing.sql", token));
        Assert.Equal("1", await company.QueryAsync("select id::text from backup_check"));
    }

    [Fact]
    public async Task RestoredDatabaseKeepsTheSettingsOfTheBackedUpOne()
    {
        await using var company = await SmallCompany.CreateAsync(app);
        var token = await app.SignInAsync("backups", new Claim("SystemAdmin", "true"));
        using var scope = app.Services.CreateScope();
        // A real backup is taken through the service itself, skipping GraphQL, and its name is
        // then restored.
        var backup = await scope.ServiceProvider.GetRequiredService<CompanyBackupsService>().RunBackupNowAsync(company.Id);

        Assert.Equal("FINISHED", await RestoreAsync(company, backup.Name, token));
        // ledger_entries lives in schema core and is queried without a schema, so it is found only
        // if the restored database keeps the search_path that SmallCompany set on the original.
        Assert.Equal("posted", await company.QueryAsync("select memo from ledger_entries"));
    }

    /// <summary>
    /// Restores one of the company's backups through companyBackupRestore; its last status.
    /// </summary>
    private async Task<string> RestoreAsync(SmallCompany company, string backupName, string token)
    {
        // The subscription is opened before the mutation, so the statuses that the restore
        // publishes can reach it.
        await using var statuses = await GraphQLSubscription.StartAsync(app, "subscription { companyRestoreStatuses { companyId eventId } }", token);
        await app.GraphQLAsync("mutation($c: String, $b: String) { companyBackupRestore(backupName: $b, companyId: $c) { success } }", new { c = company.Id, b = backupName }, token);
        // Statuses of other companies and intermediate events are passed over; the wait ends at
        // this company's FINISHED or ERROR, within one minute.
        var last = await statuses.NextAsync(d => d.GetProperty("companyRestoreStatuses")[0] is var s && s.GetProperty("companyId").GetString() == company.Id
            && s.GetProperty("eventId").GetString() is "FINISHED" or "ERROR", TimeSpan.FromMinutes(1));
        return last.GetProperty("companyRestoreStatuses")[0].GetProperty("eventId").GetString();
    }

    /// <summary>
    /// Polls a probe until it returns non-null, with attempts 0 to 120 spaced 500 ms apart, about a
    /// minute in all. A null result or a thrown exception means try again. At attempt 120 an
    /// exception is no longer caught, and a null result fails the "timed out" assertion.
    /// </summary>
    private static async Task<T> WaitForAsync<T>(Func<Task<T>> probe)
    {
        for (var attempt = 0; ; attempt++)
        {
            try
            {
                var value = await probe();
                if (value != null)
                {
                    return value;
                }
            }
            catch (Exception) when (attempt < 120)
            {
            }
            Assert.True(attempt < 120, "timed out");
            await Task.Delay(500);
        }
    }

    /// <summary>
    /// probe() runs inside the lambda that the loop awaits within its try, so exceptions from
    /// synchronous probes are caught as well.
    /// </summary>
    private static Task<T> WaitForAsync<T>(Func<T> probe) => WaitForAsync(() => Task.FromResult(probe()));

    /// <summary>
    /// Sends a request with the bearer token and the CompanyId cookie, in the same way
    /// AppFixture.GraphQLAsync adds them.
    /// </summary>
    private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string url, string token, string company)
    {
        using var request = new HttpRequestMessage(method, url);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        request.Headers.Add("Cookie", $"CompanyId={company}");
        return await app.CreateClient().SendAsync(request);
    }

    /// <summary>
    /// A GraphQL multipart request carrying one file as the variable "file".
    /// </summary>
    private async Task<JsonElement> UploadAsync(string query, object variables, string fileName, string content, string token)
    {
        // The GraphQL multipart request form: an "operations" JSON part, a "map" part that ties
        // form part "0" to variables.file, and the file itself as part "0".
        using var form = new MultipartFormDataContent();
        form.Add(new StringContent(JsonSerializer.Serialize(new { query, variables })), "operations");
        form.Add(new StringContent("{\"0\":[\"variables.file\"]}"), "map");
        form.Add(new StringContent(content), "0", fileName);
        using var request = new HttpRequestMessage(HttpMethod.Post, "/graphql") { Content = form };
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        // Hot Chocolate's preflight header, which multipart requests carry.
        request.Headers.Add("GraphQL-Preflight", "1");
        var response = await app.CreateClient().SendAsync(request);
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
    }

    /// <summary>
    /// A company of its own legacy server whose database holds one table with one row and a
    /// one-row ledger in schema core, with the database setting that finds it; removed
    /// with its database and backups folder at the end.
    /// </summary>
    private sealed class SmallCompany : IAsyncDisposable
    {
        /// <summary>
        /// Set by CreateAsync through the object initializer; the other members depend on it.
        /// </summary>
        private AppFixture app;
        private string connection;

        public string Id { get; } = Guid.NewGuid().ToString();
        public string LegacyServerId { get; } = Guid.NewGuid().ToString();
        public string BackupsFolder => Path.Combine(app.Services.GetRequiredService<IConfiguration>()["Backups:Path"], Id);

        public static async Task<SmallCompany> CreateAsync(AppFixture app)
        {
            var company = new SmallCompany { app = app };
            var configuration = app.Services.GetRequiredService<IConfiguration>();
            var builder = new NpgsqlConnectionStringBuilder(configuration.GetConnectionString("DefaultConnection"));
            // A fresh database name for each company, so tests and runs do not meet each other's
            // data.
            var database = $"calvatra_test_backup_{Guid.NewGuid():N}";
            await Execute(builder.ConnectionString, $"create database \"{database}\"");
            // A database-level setting that lets unqualified names find tables in schema core;
            // RestoredDatabaseKeepsTheSettingsOfTheBackedUpOne checks that a restore keeps it.
            await Execute(builder.ConnectionString, $"alter database \"{database}\" set search_path = \"$user\", public, core");
            company.connection = new NpgsqlConnectionStringBuilder(builder.ConnectionString) { Database = database }.ConnectionString;
            await Execute(company.connection, "create table backup_check (id int); insert into backup_check values (1);"
                + "create schema core; create table core.ledger_entries (memo text); insert into core.ledger_entries values ('posted');");

            using var scope = app.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            // The legacy server number is drawn from 1000 to 99999, and the company is linked to
            // the server through it.
            var number = Random.Shared.Next(1000, 100000);
            context.LegacyServers.Add(new LegacyServer { Id = company.LegacyServerId, Number = number, Name = "Backup test server" });
            context.Companies.Add(new Company { Id = company.Id, Name = "Backup test company", ConnectionString = company.connection, LegacyServerNumber = number, Number = 1 });
            await context.SaveChangesAsync();
            ((IConfigurationRoot)configuration).Reload();
            return company;
        }

        /// <summary>
        /// Returns the first column of the first row cast to string, so queries must yield text, as
        /// "id::text" does.
        /// </summary>
        public async Task<string> QueryAsync(string sql)
        {
            await using var db = new NpgsqlConnection(connection);
            await db.OpenAsync();
            return (string)await new NpgsqlCommand(sql, db).ExecuteScalarAsync();
        }

        public async ValueTask DisposeAsync()
        {
            using (var scope = app.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // Rows are deleted in the database without being loaded: the company first, then
                // its legacy server.
                await context.Companies.Where(c => c.Id == Id).ExecuteDeleteAsync();
                await context.LegacyServers.Where(s => s.Id == LegacyServerId).ExecuteDeleteAsync();
            }
            ((IConfigurationRoot)app.Services.GetRequiredService<IConfiguration>()).Reload();
            // Pooled connections of this process to the company database are released before the
            // drop.
            NpgsqlConnection.ClearAllPools();
            // The drop runs from the "postgres" database, because PostgreSQL cannot drop the
            // database a session is connected to.
            var server = new NpgsqlConnectionStringBuilder(connection) { Database = "postgres" }.ConnectionString;
            await Execute(server, $"drop database if exists \"{new NpgsqlConnectionStringBuilder(connection).Database}\" with (force)");
            if (Directory.Exists(BackupsFolder))
            {
                Directory.Delete(BackupsFolder, true);
            }
        }

        /// <summary>
        /// Opens a connection for one statement and closes it when done.
        /// </summary>
        private static async Task Execute(string connection, string sql)
        {
            await using var db = new NpgsqlConnection(connection);
            await db.OpenAsync();
            await new NpgsqlCommand(sql, db).ExecuteNonQueryAsync();
        }
    }
}
