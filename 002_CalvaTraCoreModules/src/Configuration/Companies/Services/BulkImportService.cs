/*
 * Runs three background steps that bring an exported company database into the application:
 * creating and linking the database, replaying its data script, and applying pending migrations.
 * Each public entry method looks up or creates the company, queues its Execute counterpart with
 * Hangfire and returns a Progress status at once. The queued method then reports Progress,
 * Finished or Error through the event bus. Every step works on one subfolder of the export folder
 * and renames or deletes its script files there when it finishes. BulkImportStatusAsync reads
 * those file names back to report which steps each folder has completed.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.Core.Modules.Configuration.Users.Services;
using CalvaTra.DataModels;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Companies.Services
{
    public class BulkImportService
    {
		private readonly IDbContextFactory<ApplicationDbContext> applicationDbFactory;
        private readonly ICompanyDbContextFactory companyDbFactory;
        private readonly IConfiguration configuration;
        private readonly EventBus eventBus;
        private readonly IHost host;
        /// <summary>
        /// Platform-dependent default root for export folders. The constructor replaces it with the
        /// "DatabaseExport:Path" setting whenever that setting is present.
        /// </summary>
        private string DataExportFolder = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? @"C:\SOLMEREN Software\Database Export" : @"/solmeren/database-export";

        public BulkImportService(
            IDbContextFactory<ApplicationDbContext> applicationDbFactory,
            ICompanyDbContextFactory companyDbFactory,
            IConfiguration configuration,
            EventBus eventBus,
            IHost host)
        {
            this.applicationDbFactory = applicationDbFactory;
            this.companyDbFactory = companyDbFactory;
            this.configuration = configuration;
            this.eventBus = eventBus;
            this.host = host;
            DataExportFolder = configuration["DatabaseExport:Path"] ?? DataExportFolder;
        }

        #region create database
        /// <summary>
        /// The company id is made here, before queueing, so the caller gets it in the returned
        /// status and can match it against the events published later by CreateDatabaseExecute
        /// under the same id.
        /// </summary>
        public CompanyImportCreateStatus CreateDatabase(string folderName, string name, string legacyServerId = null)
        {
            var companyId = Guid.NewGuid().ToString();

            // Hangfire stores the call with its argument values and runs it later on a worker. The
            // work therefore happens after this method has returned, and any failure reaches the
            // caller only as an Error event.
            BackgroundJob.Enqueue(() => CreateDatabaseExecute(companyId, folderName, name, legacyServerId));

            return new CompanyImportCreateStatus()
            {
                CompanyId = companyId,
                Name = name,
                Status = CompanyImportCreateStatuses.Progress,
                Log = "Database creation started..."
            };
        }

        public async Task CreateDatabaseExecute(string companyId, string folderName, string name, string legacyServerId = null)
        {
            try
            {
                var appContext = applicationDbFactory.CreateDbContext();
                
                // All files for this company are read from or renamed inside this subfolder of the
                // export root.
                var baseDirectory = Path.Combine(DataExportFolder, folderName);

                // The new company's connection string is the default connection with only the
                // database name replaced by the company name.
                var con = new PostgresConnectionInfo(configuration.GetConnectionString("DefaultConnection")) { Database = name };

                var legacyServer = await appContext.LegacyServers.FirstOrDefaultAsync(s => s.Id == legacyServerId);

                // The last three characters of the folder name are read as the company number, so
                // "Export042" gives 42. A folder name shorter than three characters makes
                // Substring throw, which the catch below reports as an Error event.
                var parseSuccess = int.TryParse(folderName.Substring(folderName.Length - 3, 3), out var parseNumber);
                
                var number = 1;
                
                if (parseSuccess)
                {
                    // A parsed number is kept only when no company with that number exists yet.
                    // Otherwise the next number after the highest on the same legacy server is
                    // used (server 0 when none matches). If the parse fails, number stays 1.
                    if (await appContext.Companies.FirstOrDefaultAsync(c => c.Number == parseNumber) == null)
                        number = parseNumber;
                    else
                    {
                        // Finds the highest-numbered company on the same legacy server, using
                        // server number 0 when no legacy server was found.
                        var lastCompanyForThisServer = await appContext.Companies.Where(c => c.LegacyServerNumber == (legacyServer == null ? 0 : legacyServer.Number)).OrderBy(c => c.Number).LastOrDefaultAsync();

                        // With companies numbered 3 and 7 on that server the new number is 8; with
                        // none it is 1.
                        number = (lastCompanyForThisServer?.Number ?? 0) + 1;
                    }
                }

                // Added uses local time, and LegacyServerNumber falls back to 0 exactly as in the
                // lookup above.
                var company = new Company() { Id = companyId, Added = DateTime.Now, Name = name, ConnectionString = con.ToString(), LegacyServerNumber = legacyServer?.Number ?? 0, Number = number };

                await appContext.Companies.AddAsync(company);
                // The company row is saved before migrating, so the company factory can find it by
                // id in the lines that follow.
                await appContext.SaveChangesAsync();

                //Reload the config here since we just changed that
                ((IConfigurationRoot)configuration).Reload();

                var migrator = companyDbFactory.CreateDbContextFromCompanyId(companyId, false).Database.GetService<Microsoft.EntityFrameworkCore.Migrations.IMigrator>();
                // Migrates the new database up to the named migration only. Any later migrations
                // stay pending for MigrateDatabaseExecute.
                await migrator.MigrateAsync("20200201201736_Initialize_Version_15.18_Database");

                // Renaming the script marks creation as done. BulkImportStatusAsync tests for the
                // missing "Create Database.sql" name, and a second run on the same folder would
                // fail here because the file is gone.
                File.Move(Path.Combine(baseDirectory, "Create Database.sql"), Path.Combine(baseDirectory, "Create Database.sql.completed"));
                
                await eventBus.PublishAsync(new CompanyImportCreateEvent(new CompanyImportCreateStatus() { CompanyId = companyId, Name = name, Status = CompanyImportCreateStatuses.Finished, Log = "Database created and linked." }));
            }
            catch (Exception e)
            {
                // Whatever step failed, the error is reported through the event bus and the
                // exception is not rethrown, so Hangfire records the job as succeeded.
                await eventBus.PublishAsync(new CompanyImportCreateEvent(new CompanyImportCreateStatus() { CompanyId = companyId, Name = name, Status = CompanyImportCreateStatuses.Error, Log = "Database creation aborted with errors: " + e.Message }));
            }
        }

        #endregion

        #region import data
        public CompanyImportDataStatus ImportData(string folderName, string name)
        {
            //This returns nothing or at most one company
            var company = applicationDbFactory.CreateDbContext().Companies.FirstOrDefault(c => c.Name == name);
    
            // An unknown name returns an empty status without queueing anything.
            if (company == null) { return new CompanyImportDataStatus(); }

            BackgroundJob.Enqueue(() => ImportDataExecute(folderName, name));

            return new CompanyImportDataStatus()
            {
                CompanyId = company.Id,
                Name = company.Name,
                Status = CompanyImportDataStatuses.Progress,
                Log = "Importing data..."
            };
        }

        /// <summary>
        /// Looks the company up again by name, because the job may run well after ImportData and
        /// receives only the folder and the name.
        /// </summary>
        public async Task ImportDataExecute(string folderName, string name)
        {
            //This returns nothing or at most one company
            var company = applicationDbFactory.CreateDbContext().Companies.FirstOrDefault(c => c.Name == name);
    
            if (company == null) { return; }

            try
            {
                // The scope is used only to resolve LegacyUsersImportService after the data lines
                // have run.
                var scope = host.Services.CreateScope();

                var baseDirectory = Path.Combine(DataExportFolder, folderName);

                var dbContext = companyDbFactory.CreateDbContextFromCompanyId(company.Id, true);

                string originalFile = Path.Combine(baseDirectory, "Data Import.sql");
                // Collects each statement that has committed, so WriteResults can split the script
                // into the done part and the remaining part.
                List<string> completedLines = new();

                // Each line of the script is treated as one SQL statement and run in its own
                // transaction. A failure therefore undoes only that line and leaves the earlier
                // lines committed.
                var lines = File.ReadAllLines(originalFile);

                foreach (var line in lines)
                {
                    // The second space-separated token of the line is reported as the table name.
                    // A line without a space makes the index throw, and the outer catch then
                    // reports it.
                    await eventBus.PublishAsync(new CompanyImportDataEvent(new CompanyImportDataStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportDataStatuses.Progress, Log = "Importing " + line.Split(" ")[1] + " table..." }));

                    var transaction = await dbContext.Database.BeginTransactionAsync();

                    try
                    {
                        await dbContext.Database.ExecuteSqlRawAsync(line);
                        await transaction.CommitAsync();
                        completedLines.Add(line);
                    }
                    catch (PostgresException e)
                    {
                        // On a database error the failed line is rolled back and the import stops.
                        // Only the lines that were not completed stay in "Data Import.sql", so a
                        // later run resumes at the failed line.
                        await transaction.RollbackAsync();
                        await eventBus.PublishAsync(new CompanyImportDataEvent(new CompanyImportDataStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportDataStatuses.Error, Log = $"Postgres Error: {e.Message}" }));
                        await WriteResults(baseDirectory, completedLines, lines, originalFile);
                        return;
                    }
                    catch (Exception)
                    {
                        // For any other error the results are written first and the rollback
                        // follows. The exception is rethrown so the outer catch publishes the
                        // Error event.
                        await WriteResults(baseDirectory, completedLines, lines, originalFile);
                        await transaction.RollbackAsync();
                        throw;
                    }
                }

                // When every line has succeeded, WriteResults deletes the original script. That
                // deletion is the marker BulkImportStatusAsync uses for a finished import.
                await WriteResults(baseDirectory, completedLines, lines, originalFile);

                await eventBus.PublishAsync(new CompanyImportDataEvent(new CompanyImportDataStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportDataStatuses.Progress, Log = "Vacuuming data..." }));

                // Runs after all per-line transactions have been committed, as its own statement,
                // to compact and re-analyse the imported tables.
                await dbContext.Database.ExecuteSqlRawAsync("VACUUM FULL ANALYZE;");

                await eventBus.PublishAsync(new CompanyImportDataEvent(new CompanyImportDataStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportDataStatuses.Progress, Log = "Importing users..." }));

                // Users come from the legacy server recorded on the company when it was created;
                // the method returns a text log.
                var importUsersLog = await scope.ServiceProvider.GetRequiredService<LegacyUsersImportService>().ImportAllUsersAsync(company.LegacyServerNumber, company.Id);

                // The user log is forwarded only when it is non-empty, and it is wrapped in blank
                // lines.
                if (importUsersLog.Length > 0)
                {
                    await eventBus.PublishAsync(new CompanyImportDataEvent(new CompanyImportDataStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportDataStatuses.Progress, Log = "\n" + importUsersLog + "\n" }));
                }

                await eventBus.PublishAsync(new CompanyImportDataEvent(new CompanyImportDataStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportDataStatuses.Finished, Log = "Data import completed successfully." }));
            }
            catch (Exception e)
            {
                await eventBus.PublishAsync(new CompanyImportDataEvent(new CompanyImportDataStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportDataStatuses.Error, Log = "Data import aborted with errors: " + e.Message }));
            }
        }
        #endregion

        #region migrate database
        public CompanyImportMigrateStatus MigrateDatabase(string folderName, string name)
        {
            //This returns nothing or at most one company
            var company = applicationDbFactory.CreateDbContext().Companies.FirstOrDefault(c => c.Name == name);

            if (company == null) { return new CompanyImportMigrateStatus(); }

            BackgroundJob.Enqueue(() => MigrateDatabaseExecute(folderName, name));

            return new CompanyImportMigrateStatus()
            {
                CompanyId = company.Id,
                Name = company.Name,
                Status = CompanyImportMigrateStatuses.Progress,
                Log = "Starting database migration..."
            };
        }

        /// <summary>
        /// Like ImportDataExecute, this looks the company up by name again because the job runs
        /// after MigrateDatabase has returned.
        /// </summary>
        public async Task MigrateDatabaseExecute(string folderName, string name)
        {
            //This returns nothing or at most one company
            var company = await applicationDbFactory.CreateDbContext().Companies.FirstOrDefaultAsync(c => c.Name == name);

            if (company == null) { return; }

            try
            {
                var dbContext = companyDbFactory.CreateDbContextFromCompanyId(company.Id, true);

                var pendingMigrations = await dbContext.Database.GetPendingMigrationsAsync();

                // Migrations are applied one at a time so a Progress event can follow each one.
                // The event for a migration is published only after that migration has been
                // applied.
                foreach (var migration in pendingMigrations)
                {
                    try
                    {
                        await dbContext.Database.GetService<Microsoft.EntityFrameworkCore.Migrations.IMigrator>().MigrateAsync(migration);
                        await eventBus.PublishAsync(new CompanyImportMigrateEvent(new CompanyImportMigrateStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportMigrateStatuses.Progress, Log = $"Running migration \"{migration.PrettifyMigrationName()}\"..." }));
                    }
                    catch (Exception)
                    {
                        await eventBus.PublishAsync(new CompanyImportMigrateEvent(new CompanyImportMigrateStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportMigrateStatuses.Error, Log = $"Error applying migrations {migration}." }));
                        // A failing migration produces two Error events: this one names the
                        // migration, and the outer catch adds the exception message. The
                        // migrations before it remain applied.
                        throw;
                    }
                }

                await eventBus.PublishAsync(new CompanyImportMigrateEvent(new CompanyImportMigrateStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportMigrateStatuses.Finished, Log = $"Migrations applied successfully." }));
            }
            catch (Exception e)
            {
                await eventBus.PublishAsync(new CompanyImportMigrateEvent(new CompanyImportMigrateStatus() { CompanyId = company.Id, Name = company.Name, Status = CompanyImportMigrateStatuses.Error, Log = $"Error applying migrations {e.Message}." }));
            }
        }
        #endregion

        /// <summary>
        /// Builds one status row per subfolder of the export root. An absent root gives an empty
        /// list rather than an error.
        /// </summary>
        public async Task<List<CompanyImportStatus>> BulkImportStatusAsync()
        {
            if (!Directory.Exists(DataExportFolder))
                return new List<CompanyImportStatus>(); //Returns an empty list

            //Get all directories at the DataExportFolder present
            var folders = Directory.GetDirectories(DataExportFolder);

            var companies = new List<CompanyImportStatus>();

            // All companies are loaded once, so each folder can be matched by name in memory.
            var dbCompanies = await applicationDbFactory.CreateDbContext().Companies.ToListAsync();

            foreach (var folder in folders)
            {
                var info = new DirectoryInfo(folder);
                var files = info.GetFiles();

                // Creation counts as done whenever the original script is absent, and the renamed
                // ".completed" file is then read in its place.
                var createDbCompleted = !files.Any(f => f.Name == "Create Database.sql");

                var createDbFile = await File.ReadAllTextAsync(Path.Combine(info.FullName, createDbCompleted ? "Create Database.sql.completed" : "Create Database.sql"));

                // The company name is the text between the last `CREATE DATABASE "` in the script
                // and the next quote, so `CREATE DATABASE "Shop1";` gives Shop1.
                var name = createDbFile.Split("CREATE DATABASE \"").Last().Split("\"").First();

                var dataImportCompleted = !files.Any(f => f.Name == "Data Import.sql");

                bool? pendingMigrations = null;

                // Pending migrations are checked only for folders whose creation and import are
                // both done and whose name matches a company. Otherwise the migration status stays
                // null.
                if (createDbCompleted && dataImportCompleted)
                {
                    //Get if migrations are pending only if these tasks are finished
                    var migrationEntity = dbCompanies.FirstOrDefault(c => c.Name == name);
                    if (migrationEntity != null)
                    {
                        //Check if migrations are pending
                        var dbContext = companyDbFactory.CreateDbContextFromCompanyId(migrationEntity.Id, false);
                        var pendingMigrationsCount = await dbContext.Database.GetPendingMigrationsAsync();
                        pendingMigrations = pendingMigrationsCount.Any();
                    }
                }

                companies.Add(new CompanyImportStatus()
                {
                    Name = name,
                    FolderName = info.Name,
                    Size = new DirectoryInfo(Path.Combine(folder, "Data")).EnumerateFiles("*", SearchOption.AllDirectories).Sum(fi => fi.Length),
                    DatabaseCreationStatus = createDbCompleted ? CompanyImportCreateStatuses.Finished : null,
                    DataImportStatus = dataImportCompleted ? CompanyImportDataStatuses.Finished : null,
                    MigrationStatus = pendingMigrations.HasValue ? !pendingMigrations.Value ? CompanyImportMigrateStatuses.Finished : null : null
                });
            }

            return companies;
        }

        /// <summary>
        /// Splits the script into the lines that ran and the lines that did not, and returns the
        /// lines that remain.
        /// </summary>
        private static async Task<string[]> WriteResults(string baseDirectory, IReadOnlyCollection<string> completedLines, string[] lines, string originalFile)
        {
            // Write completed lines
            string file = Path.Combine(baseDirectory, "Data Import.sql.completed");
            // An existing ".completed" file is truncated first, so it ends up holding only the
            // lines completed in this run.
            if (File.Exists(file))
            {
                var fs = File.Create(file);
                fs.Close();
            }

            await File.AppendAllLinesAsync(file, completedLines);

            // Rewrite the old file
            lines = lines.Where(line => completedLines.All(completedLine => completedLine != line)).ToArray();

            if (lines.Any())
                File.WriteAllLines(originalFile, lines);
            else
                File.Delete(originalFile);
            
            return lines;
        }
    }
}
