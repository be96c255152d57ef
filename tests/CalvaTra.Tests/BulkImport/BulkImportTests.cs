/*
 * Drives a company import end to end through the GraphQL API. ExportFolder writes a legacy export
 * into the configured export path: a database creation script, a data import script and its CSV
 * files. Each test opens a status subscription, sends one step's mutation and waits for that
 * export's final status. It then checks the new company database, the application's users or the
 * reported import options. Tests that create a database call RemoveCompanyAsync in their finally
 * block, and disposing the ExportFolder afterwards deletes its folder.
 */
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using CalvaTra.Tests.Companies;

namespace CalvaTra.Tests.BulkImport;

/// <summary>
/// All tests share one AppFixture through the "app" collection, so the application and its
/// databases outlive each test; every export name below is therefore made unique with a new GUID.
/// </summary>
[Collection("app")]
public class BulkImportTests(AppFixture app)
{
    [Fact]
    public async Task ExportFolderBecomesACompanyWithItsDataAndUsersAndIsMigrated()
    {
        var token = await app.SignInAsync("import", new Claim("SystemAdmin", "true"));
        // With created and imported both false, the scripts are written without the .completed
        // suffix, so both steps are still to run.
        await using var export = ExportFolder.Create(app, created: false, imported: false);
        var variables = new { n = export.Name, f = export.FolderName };
        try
        {
            // Each step runs as a background job; its statuses arrive through its subscription.
            await using (var statuses = await FollowAsync("companyImportCreateStatuses", token))
            {
                // The mutation answers PROGRESS at once, while the final status only comes through
                // the subscription opened above. That subscription has to be listening before the
                // mutation is sent, or the final event could pass unseen.
                var create = await app.GraphQLAsync("mutation($n: String, $f: String) { companyImportDatabaseCreate(name: $n, folderName: $f) { status } }", variables, token);
                Assert.Equal("PROGRESS", create.GetProperty("data").GetProperty("companyImportDatabaseCreate").GetProperty("status").GetString());
                Assert.Equal("FINISHED", await EndAsync(statuses, "companyImportCreateStatuses", export));
            }

            await using (var statuses = await FollowAsync("companyImportDataStatuses", token))
            {
                await app.GraphQLAsync("mutation($n: String, $f: String) { companyImportImport(name: $n, folderName: $f) { status } }", variables, token);
                Assert.Equal("FINISHED", await EndAsync(statuses, "companyImportDataStatuses", export));
            }
            // Springfield comes from Data/zip_code.csv, which the import script's first COPY line
            // loads into the new database named export.Name.
            Assert.Equal("Springfield", await export.QueryAsync("select city from zip_code where id = '62701'"));
            // The user_credential CSV row, whose id is UserName, also yields an application user
            // of that name.
            Assert.NotNull(await UserAsync(export.UserName));
            // After creation and import, but before migration, the option reports no migration
            // status, which reads as null.
            Assert.Null(Status(await OptionAsync(export, token), "migrationStatus"));

            await using (var statuses = await FollowAsync("companyImportMigrateStatuses", token))
            {
                await app.GraphQLAsync("mutation($n: String, $f: String) { companyImportMigrate(name: $n, folderName: $f) { status } }", variables, token);
                Assert.Equal("FINISHED", await EndAsync(statuses, "companyImportMigrateStatuses", export));
            }
            Assert.Equal("FINISHED", Status(await OptionAsync(export, token), "migrationStatus"));
        }
        finally
        {
            // Runs before the await using disposal deletes the folder, because that disposal
            // happens after the finally block.
            await export.RemoveCompanyAsync();
        }
    }

    [Fact]
    public async Task ImportedUsersBelongToTheLegacyServerOfTheExport()
    {
        var token = await app.SignInAsync("import", new Claim("SystemAdmin", "true"));
        await using var export = ExportFolder.Create(app, created: false, imported: false);
        // Next's upper bound is exclusive, so Number is drawn from 1000 to 99999. The create
        // mutation receives Id, and the imported user is expected to carry Number.
        var server = new LegacyServer { Id = Guid.NewGuid().ToString(), Number = Random.Shared.Next(1000, 100000), Name = "Import test server" };
        using var scope = app.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.LegacyServers.Add(server);
        await context.SaveChangesAsync();
        try
        {
            await CreateAndImportAsync(export, token, server.Id);

            // The imported user records the server's Number, not its Id.
            Assert.Equal(server.Number, (await UserAsync(export.UserName)).OwnedByLegacyServer);
        }
        finally
        {
            await export.RemoveCompanyAsync();
            await context.LegacyServers.Where(s => s.Id == server.Id).ExecuteDeleteAsync();
        }
    }

    [Fact]
    public async Task AUserNameOwnedByAnotherServerKeepsItsLegacyPassword()
    {
        var token = await app.SignInAsync("import", new Claim("SystemAdmin", "true"));
        await using var export = ExportFolder.Create(app, created: false, imported: false);
        using (var scope = app.Services.CreateScope())
        {
            // A user of the same name already exists, owned by legacy server -1 and holding a
            // different password.
            await scope.ServiceProvider.GetRequiredService<UserManager<User>>().CreateAsync(new User { UserName = export.UserName, OwnedByLegacyServer = -1 }, "Other-server-passw0rd");
        }
        try
        {
            await CreateAndImportAsync(export, token);

            // The company database's credential row still holds the password from the CSV, not the
            // existing user's.
            Assert.Equal("Imported-passw0rd", await export.QueryAsync("select password from user_credential"));
        }
        finally
        {
            // Also deletes the user made above, since it shares the export's UserName.
            await export.RemoveCompanyAsync();
        }
    }

    /// <summary>
    /// Each row renames finished scripts with the .completed suffix. (false, false) reports null
    /// for both steps, (true, false) reports only creation as FINISHED, and (true, true) reports
    /// both. Migration stays null in every row because no migration has run.
    /// </summary>
    [Theory]
    [InlineData(false, false, null, null)]
    [InlineData(true, false, "FINISHED", null)]
    [InlineData(true, true, "FINISHED", "FINISHED")]
    public async Task ImportOptionsShowTheStepsDoneAndMigrationOnlyAfterBoth(bool created, bool imported, string creation, string data)
    {
        var token = await app.SignInAsync("import", new Claim("SystemAdmin", "true"));
        await using var export = ExportFolder.Create(app, created, imported);

        var option = await OptionAsync(export, token);

        Assert.Equal((creation, data, null), (Status(option, "databaseCreationStatus"), Status(option, "dataImportStatus"), Status(option, "migrationStatus")));
        Assert.Equal(export.Name, option.GetProperty("name").GetString());
    }

    private async Task<JsonElement> OptionAsync(ExportFolder export, string token)
    {
        var options = await app.GraphQLAsync("{ companyImportOptions { name folderName size databaseCreationStatus dataImportStatus migrationStatus } }", null, token);
        // Single fails the test when this export is missing or listed twice. FolderName is unique
        // per ExportFolder, so other tests' exports are passed over.
        return options.GetProperty("data").GetProperty("companyImportOptions").EnumerateArray().Single(o => o.GetProperty("folderName").GetString() == export.FolderName);
    }

    /// <summary>
    /// GetString yields null for a JSON null, which is how a step not yet done is reported.
    /// </summary>
    private static string Status(JsonElement option, string step) => option.GetProperty(step).GetString();

    private async Task<User> UserAsync(string name)
    {
        using var scope = app.Services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<UserManager<User>>().FindByNameAsync(name);
    }

    /// <summary>
    /// Runs the export's database creation and data import steps, each to Finished.
    /// </summary>
    private async Task CreateAndImportAsync(ExportFolder export, string token, string legacyServerId = null)
    {
        await using (var statuses = await FollowAsync("companyImportCreateStatuses", token))
        {
            await app.GraphQLAsync("mutation($n: String, $f: String, $s: String) { companyImportDatabaseCreate(name: $n, folderName: $f, legacyServerId: $s) { status } }",
                new { n = export.Name, f = export.FolderName, s = legacyServerId }, token);
            Assert.Equal("FINISHED", await EndAsync(statuses, "companyImportCreateStatuses", export));
        }
        await using (var statuses = await FollowAsync("companyImportDataStatuses", token))
        {
            await app.GraphQLAsync("mutation($n: String, $f: String) { companyImportImport(name: $n, folderName: $f) { status } }", new { n = export.Name, f = export.FolderName }, token);
            Assert.Equal("FINISHED", await EndAsync(statuses, "companyImportDataStatuses", export));
        }
    }

    /// <summary>
    /// The doubled braces are literal in the interpolated string. For companyImportDataStatuses the
    /// query reads: subscription { companyImportDataStatuses { name status log } }.
    /// </summary>
    private Task<GraphQLSubscription> FollowAsync(string subscription, string token)
        => GraphQLSubscription.StartAsync(app, $"subscription {{ {subscription} {{ name status log }} }}", token);

    /// <summary>
    /// The status that ends the export's step: Finished or Error.
    /// </summary>
    private static async Task<string> EndAsync(GraphQLSubscription statuses, string subscription, ExportFolder export)
    {
        // Skips events of other exports and those still in PROGRESS. It returns the first other
        // status for this export, or throws once three minutes pass.
        var end = await statuses.NextAsync(d => d.GetProperty(subscription).GetProperty("name").GetString() == export.Name
            && d.GetProperty(subscription).GetProperty("status").GetString() != "PROGRESS", TimeSpan.FromMinutes(3));
        return end.GetProperty(subscription).GetProperty("status").GetString();
    }

    /// <summary>
    /// A legacy export in the folder the DatabaseExport:Path setting names: the database creation
    /// script, the data import script (one statement a line) and its data files.
    /// </summary>
    private sealed class ExportFolder : IAsyncDisposable
    {
        private AppFixture app;

        /// <summary>
        /// Serves both as the company name and as the PostgreSQL database that the creation script
        /// creates.
        /// </summary>
        public string Name { get; } = $"calvatra_test_import_{Guid.NewGuid():N}";
        public string FolderName { get; } = $"Export-{Guid.NewGuid():N}-042";
        public string UserName { get; } = $"importer-{Guid.NewGuid():N}";
        public string Folder { get; private set; }

        public static ExportFolder Create(AppFixture app, bool created, bool imported)
        {
            var export = new ExportFolder { app = app };
            export.Folder = Path.Combine(app.Services.GetRequiredService<IConfiguration>()["DatabaseExport:Path"], export.FolderName);
            // FullName makes the data path absolute, because the COPY lines below embed it
            // directly in the script.
            var data = Directory.CreateDirectory(Path.Combine(export.Folder, "Data")).FullName;
            // With created true the script gets the .completed suffix, which the import options
            // report as a finished creation step.
            File.WriteAllText(Path.Combine(export.Folder, created ? "Create Database.sql.completed" : "Create Database.sql"), $"CREATE DATABASE \"{export.Name}\";\n");
            File.WriteAllText(Path.Combine(data, "zip_code.csv"), "62701,Springfield,IL\n");
            // The empty middle field leaves allowed_company_numbers empty.
            File.WriteAllText(Path.Combine(data, "user_credential.csv"), $"{export.UserName},,Imported-passw0rd\n");
            // One COPY statement a line, with columns listed in the order of the CSV fields above.
            File.WriteAllLines(Path.Combine(export.Folder, imported ? "Data Import.sql.completed" : "Data Import.sql"), new[]
            {
                $"COPY zip_code (id, city, state) FROM '{data}/zip_code.csv' WITH (FORMAT csv);",
                $"COPY user_credential (id, allowed_company_numbers, password) FROM '{data}/user_credential.csv' WITH (FORMAT csv);"
            });
            return export;
        }

        public async Task<string> QueryAsync(string sql)
        {
            await using var db = new NpgsqlConnection(Connection(Name));
            await db.OpenAsync();
            // ExecuteScalarAsync returns the first column of the first row, so each query must
            // select a single text value.
            return (string)await new NpgsqlCommand(sql, db).ExecuteScalarAsync();
        }

        public async Task RemoveCompanyAsync()
        {
            using (var scope = app.Services.CreateScope())
            {
                // Deletes the company row directly in the database; when creation never added one,
                // nothing is deleted.
                await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Companies.Where(c => c.Name == Name).ExecuteDeleteAsync();
                var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
                if (await users.FindByNameAsync(UserName) is { } user)
                {
                    await users.DeleteAsync(user);
                }
            }
            ((IConfigurationRoot)app.Services.GetRequiredService<IConfiguration>()).Reload();
            // Clears pooled connections, including those QueryAsync opened to this database,
            // before it is dropped. The with (force) option then ends any sessions still open on
            // it.
            NpgsqlConnection.ClearAllPools();
            await using var db = new NpgsqlConnection(Connection("postgres"));
            await db.OpenAsync();
            // The if exists clause lets cleanup pass when the creation step failed before making
            // the database.
            await new NpgsqlCommand($"drop database if exists \"{Name}\" with (force)", db).ExecuteNonQueryAsync();
        }

        public ValueTask DisposeAsync()
        {
            // Removes the scripts and data recursively; the database and users are left to
            // RemoveCompanyAsync.
            Directory.Delete(Folder, true);
            return ValueTask.CompletedTask;
        }

        private string Connection(string database)
            => new NpgsqlConnectionStringBuilder(app.Services.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")) { Database = database }.ConnectionString;
    }
}
