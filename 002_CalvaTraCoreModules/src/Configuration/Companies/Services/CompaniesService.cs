/*
 * Manages company rows in the application database together with the PostgreSQL database each row
 * points to. Add, AddWithBackup and DuplicateCompany make a new id, enqueue a Hangfire job and
 * return the id at once. The job builds the database by migrations, by restoring a backup or by
 * copying another company's, then inserts the company row, writes the names into the setup record,
 * and publishes progress events that end in Finished or Error. Updates and renames save the row
 * and reload the configuration root. A user's company list combines current claims, stored user
 * claims and cached policies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CalvaTra.API.Lib.Events;
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Configuration.Backups.Events;
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.Core.Modules.Configuration.Companies.Repositories;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.DataModels.Configurations;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Npgsql;

namespace CalvaTra.Core.Modules.Configuration.Companies.Services
{
    /// <summary>
    /// The companies of the application database. Adding, restoring and duplicating a company run
    /// as background jobs that report their progress as events; the caller gets the new company's
    /// id at once.
    /// </summary>
    public class CompaniesService : Repository<Company, ApplicationDbContext>
    {
        /// <summary>
        /// Opens contexts on a company's own database from the company id alone.
        /// </summary>
        private readonly ICompanyDbContextFactory companyDbFactory;
        /// <summary>
        /// Must be an IConfigurationRoot at runtime, because UpdateAsync,
        /// RenameCompanyDatabaseAsync and InsertCompanyAsync cast it to call Reload.
        /// </summary>
        private readonly IConfiguration configuration;
        private readonly EventBus eventBus;
        private readonly UserAuthorizationPoliciesCache policiesCache;
        private readonly CompanyBackupsService backupsService;
        private readonly SeedDataService seedDataService;
        private readonly ILogger<CompaniesService> logger;

        public CompaniesService(ApplicationDbContext context, ICompanyDbContextFactory companyDbFactory, IConfiguration configuration, EventBus eventBus,
            UserAuthorizationPoliciesCache policiesCache, CompanyBackupsService backupsService, SeedDataService seedDataService, ILogger<CompaniesService> logger) : base(context)
        {
            this.companyDbFactory = companyDbFactory;
            this.configuration = configuration;
            this.eventBus = eventBus;
            this.policiesCache = policiesCache;
            this.backupsService = backupsService;
            this.seedDataService = seedDataService;
            this.logger = logger;
        }

        /// <summary>
        /// The company of the session: the one its company id names, otherwise the one its legacy
        /// server and company numbers name; null when there is none.
        /// </summary>
        public async Task<Company> GetFromSessionAsync(IABCSession session)
        {
            // A non-empty company id wins, and the legacy numbers are not consulted even if that
            // lookup finds nothing.
            if (!string.IsNullOrEmpty(session.CompanyId))
            {
                return await GetByIdAsync(session.CompanyId, false);
            }

            // Both legacy numbers are needed, so a session with only one of them gets null.
            if (session.LegacyServerNumber == null || session.CompanyNumber == null)
            {
                return null;
            }

            // If several companies share the pair, the first one the database returns is used.
            return await Get(false).FirstOrDefaultAsync(c => c.LegacyServerNumber == session.LegacyServerNumber && c.Number == session.CompanyNumber);
        }

        /// <summary>
        /// The companies the user works in: every company for a system administrator, otherwise
        /// those the user is associate or administrator of, by claim or by policy.
        /// </summary>
        public IQueryable<Company> GetCompaniesIsAssociateOf(string userId, IEnumerable<Claim> claims)
        {
            // Associate and CompanyAdmin claims both grant membership, so an administrator is also
            // listed as a member.
            return GetCompaniesWithClaims(userId, claims, new[] { "Associate", "CompanyAdmin" }, policiesCache.GetCompaniesForUser(userId));
        }

        /// <summary>
        /// The companies the user administers: every company for a system administrator, otherwise
        /// those the CompanyAdmin claim or policy names.
        /// </summary>
        public IQueryable<Company> GetCompaniesIsAdminOf(string userId, IEnumerable<Claim> claims)
        {
            return GetCompaniesWithClaims(userId, claims, new[] { "CompanyAdmin" }, policiesCache.GetCompaniesForAdmin(userId));
        }

        /// <summary>
        /// True when another company of the legacy server has the number.
        /// </summary>
        public bool CompanyNumberInUse(int legacyServerNumber, int number, string companyId)
        {
            // companyId excludes the company being edited, so keeping its own number is not a
            // clash; for example, company A with number 7 saving number 7 gets false.
            return Get(false).Any(c => c.LegacyServerNumber == legacyServerNumber && c.Number == number && c.Id != companyId);
        }

        /// <summary>
        /// Saves a company read with tracking, writes its names to its own database's setup record
        /// and reports the changed fields.
        /// </summary>
        public async Task<Company> UpdateAsync(Company company, string shortName, string initials)
        {
            // Read before SaveChangesAsync, which marks tracked entities as unchanged and would
            // leave nothing to report.
            var changes = context.ChangedFields(company);
            company.Updated = DateTime.Now;
            await context.SaveChangesAsync();
            // The company's numbers name its connection string for legacy-server requests.
            ((IConfigurationRoot)configuration).Reload();

            // If the company database has no setup record, the names are not written here, unlike
            // WriteSetupNamesAsync, which creates the record.
            await using (var companyDb = companyDbFactory.CreateDbContextFromCompanyId(company.Id))
            {
                var setup = await companyDb.SystemSetup.FirstOrDefaultAsync(s => s.Id == SystemSetupRepository.SetupRecordId);
                if (setup != null)
                {
                    setup.Name = company.Name;
                    setup.ShortName = shortName;
                    setup.Initials = initials;
                    await companyDb.SaveChangesAsync();
                }
            }

            // Published only after both databases are saved; a failure in either throws before any
            // event goes out.
            await eventBus.PublishAsync(new CompanyUpdatedEvent { Company = company, Changes = changes, EventType = EntityEventTypes.Update });
            return company;
        }

        /// <summary>
        /// Queues the creation of a company whose database is made by the migrations and filled with
        /// the chosen seed data.
        /// </summary>
        public string Add(CompanyNames names, List<SeedDataOption> seedData, PostgresConnectionInfo connection, string legacyServerId, int number)
        {
            // The id is made here rather than in the job, so the caller can match the progress
            // events that carry it.
            var companyId = Guid.NewGuid().ToString();
            // Hangfire serializes this call and its arguments into job storage and runs it later
            // on a worker. The arguments must therefore survive serialization, and the job may run
            // after this request has ended.
            BackgroundJob.Enqueue(() => AddExecute(companyId, names, seedData, connection, legacyServerId, number));
            return companyId;
        }

        /// <summary>
        /// Public so Hangfire can invoke it by expression. Every failure ends as an Error event.
        /// </summary>
        public async Task AddExecute(string companyId, CompanyNames names, List<SeedDataOption> seedData, PostgresConnectionInfo connection, string legacyServerId, int number)
        {
            try
            {
                await eventBus.PublishAsync(new CompanyAddEvent(companyId, "Creating the company...", CompanyEventStatus.Started));
                // The factory receives only the company id, so the row is inserted and the
                // configuration reloaded before any context is opened on the new database.
                var company = await InsertCompanyAsync(companyId, names, connection, legacyServerId, number);

                await eventBus.PublishAsync(new CompanyAddEvent(companyId, "Creating the company database...", CompanyEventStatus.Progress));
                // MigrateAsync creates the database if it does not exist and applies all pending
                // migrations.
                await using (var companyDb = companyDbFactory.CreateDbContextFromCompanyId(companyId, true))
                {
                    await companyDb.Database.MigrateAsync();
                }
                // Runs after migration, so the setup record is written into the migrated schema.
                await WriteSetupNamesAsync(companyId, names);

                // A null or empty seed list skips both seeding and its progress message.
                if (seedData != null && seedData.Any())
                {
                    await eventBus.PublishAsync(new CompanyAddEvent(companyId, "Installing seed data...", CompanyEventStatus.Progress));
                    await seedDataService.SeedAsync(companyId, seedData);
                }

                // The insert event goes out only once the database is ready, although the row
                // itself was saved earlier.
                await eventBus.PublishAsync(new CompanyUpdatedEvent { Company = company, EventType = EntityEventTypes.Insert });
                await eventBus.PublishAsync(new CompanyAddEvent(companyId, "Company created.", CompanyEventStatus.Finished));
            }
            catch (Exception e)
            {
                // Earlier steps are not undone: a failed migration, for instance, leaves the
                // inserted company row in place.
                logger.LogError(e, "Adding company {CompanyId} failed.", companyId);
                await eventBus.PublishAsync(new CompanyAddEvent(companyId, "Company creation aborted with errors: " + e.Message, CompanyEventStatus.Error));
            }
        }

        /// <summary>
        /// Queues the creation of a company whose new database is restored from a backup file.
        /// </summary>
        public string AddWithBackup(CompanyNames names, PostgresConnectionInfo connection, string legacyServerId, int number, string backupFilePath)
        {
            var companyId = Guid.NewGuid().ToString();
            BackgroundJob.Enqueue(() => AddWithBackupExecute(companyId, names, connection, legacyServerId, number, backupFilePath));
            return companyId;
        }

        public async Task AddWithBackupExecute(string companyId, CompanyNames names, PostgresConnectionInfo connection, string legacyServerId, int number, string backupFilePath)
        {
            try
            {
                // Unlike AddExecute, the database is created and restored before the company row
                // exists, so a failed restore leaves no company row behind.
                await eventBus.PublishAsync(new CompanyRestoreEvent { CompanyId = companyId, Status = Status.Started, Log = "Creating the company database..." });
                await backupsService.CreateDatabaseAsync(connection);

                // Only the file name goes into the log, not its directory.
                await eventBus.PublishAsync(new CompanyRestoreEvent { CompanyId = companyId, Log = $"Restoring {Path.GetFileName(backupFilePath)}..." });
                await backupsService.RestoreFileAsync(backupFilePath, connection);

                // Inserted after the restore, so the setup names written next overwrite any names
                // the backup brought.
                var company = await InsertCompanyAsync(companyId, names, connection, legacyServerId, number);
                await WriteSetupNamesAsync(companyId, names);

                await eventBus.PublishAsync(new CompanyUpdatedEvent { Company = company, EventType = EntityEventTypes.Insert });
                await eventBus.PublishAsync(new CompanyRestoreEvent { CompanyId = companyId, Status = Status.Finished, Log = "Company restored." });
            }
            catch (Exception e)
            {
                logger.LogError(e, "Adding company {CompanyId} from {Backup} failed.", companyId, backupFilePath);
                await eventBus.PublishAsync(new CompanyRestoreEvent { CompanyId = companyId, Status = Status.Error, Log = "Company restore aborted with errors: " + e.Message });
            }
        }

        /// <summary>
        /// Queues the creation of a company whose new database is a copy of another company's.
        /// </summary>
        public Guid DuplicateCompany(string sourceCompanyId, int number, string legacyServerId, CompanyNames names, PostgresConnectionInfo connection)
        {
            // Returns a Guid, while Add and AddWithBackup return the id as a string.
            var companyId = Guid.NewGuid();
            BackgroundJob.Enqueue(() => DuplicateCompanyExecute(sourceCompanyId, companyId, number, legacyServerId, names, connection));
            return companyId;
        }

        public async Task DuplicateCompanyExecute(string sourceCompanyId, Guid companyId, int number, string legacyServerId, CompanyNames names, PostgresConnectionInfo connection)
        {
            // GetTempFileName creates an empty file with a unique name; the finally block deletes
            // it whether the copy succeeds or fails.
            var dumpFile = Path.GetTempFileName();
            try
            {
                await eventBus.PublishAsync(new CompanyDuplicationEvent(companyId, "Copying the company database...", CompanyDuplicateEventStatus.Started));
                // The dump is written to disk and the file closed before the restore reads it
                // back.
                await using (var dump = File.Create(dumpFile))
                {
                    await backupsService.DumpAsync(backupsService.GetCompanyConnection(sourceCompanyId), dump);
                }

                // The target database is created only after the source dump has succeeded, so a
                // failed dump leaves no empty database.
                await backupsService.CreateDatabaseAsync(connection);
                await backupsService.RestoreFileAsync(dumpFile, connection);

                // Converted to a string here because company ids are stored as strings.
                var company = await InsertCompanyAsync(companyId.ToString(), names, connection, legacyServerId, number);
                await WriteSetupNamesAsync(company.Id, names);

                await eventBus.PublishAsync(new CompanyUpdatedEvent { Company = company, EventType = EntityEventTypes.Insert });
                await eventBus.PublishAsync(new CompanyDuplicationEvent(companyId, "Company duplicated.", CompanyDuplicateEventStatus.Finished));
            }
            catch (Exception e)
            {
                // Logged under the source company's id; listeners get the new id through the Error
                // event.
                logger.LogError(e, "Duplicating company {SourceCompanyId} failed.", sourceCompanyId);
                await eventBus.PublishAsync(new CompanyDuplicationEvent(companyId, "Duplication aborted with errors: " + e.Message, CompanyDuplicateEventStatus.Error));
            }
            finally
            {
                File.Delete(dumpFile);
            }
        }

        /// <summary>
        /// Renames the company's database on its server and points the company at the new name.
        /// </summary>
        public async Task<Company> RenameCompanyDatabaseAsync(string companyId, string name)
        {
            // Loaded with tracking, so the changes below are saved by SaveChangesAsync; an unknown
            // id throws ApplicationException.
            var company = await GetByIdAsync(companyId, true) ?? throw new ApplicationException($"Invalid company ID {companyId}");
            var connection = new PostgresConnectionInfo(company.ConnectionString);
            // PostgreSQL cannot rename the database a session is connected to, so the commands go
            // through the postgres maintenance database on the same server.
            var server = new PostgresConnectionInfo(company.ConnectionString) { Database = "postgres" };

            await using (var conn = new NpgsqlConnection(server.ToString()))
            {
                await conn.OpenAsync();
                // A database with open sessions cannot be renamed.
                await using (var terminate = new NpgsqlCommand("SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = @name AND pid <> pg_backend_pid()", conn))
                {
                    // The name is passed as a parameter here because it is a value in a query; the
                    // rename below needs an identifier, which cannot be a parameter, hence Quote.
                    terminate.Parameters.AddWithValue("name", connection.Database);
                    await terminate.ExecuteNonQueryAsync();
                }

                // If the new name is taken, PostgreSQL rejects this statement and the exception
                // propagates with the company row unchanged, though the other sessions were
                // already ended.
                await using (var rename = new NpgsqlCommand($"ALTER DATABASE {Quote(connection.Database)} RENAME TO {Quote(name)}", conn))
                {
                    await rename.ExecuteNonQueryAsync();
                }
            }
            // Pooled connections still point at the old database name, so every Npgsql pool in the
            // process is emptied.
            NpgsqlConnection.ClearAllPools();

            // Example: a connection to database acme renamed to acme_2 gets Database=acme_2, with
            // the same host, port and credentials.
            connection.Database = name;
            company.ConnectionString = connection.ToString();
            company.DatabaseConnection = connection;
            company.Updated = DateTime.Now;
            await context.SaveChangesAsync();
            ((IConfigurationRoot)configuration).Reload();

            return company;
        }

        private IQueryable<Company> GetCompaniesWithClaims(string userId, IEnumerable<Claim> claims, string[] claimTypes, List<string> policyCompanyIds)
        {
            // A null claim list is treated as empty.
            var claimList = (claims ?? Enumerable.Empty<Claim>()).ToList();
            // Claims stored for the user count as well as those of the current principal, and they
            // are read afresh on each call.
            var storedClaims = context.UserClaims.AsNoTracking().Where(c => c.UserId == userId).ToList();

            // A single SystemAdmin claim with a true value, from either source, returns every
            // company and ignores the other grants.
            if (claimList.Any(c => IsSystemAdmin(c.Type, c.Value)) || storedClaims.Any(c => IsSystemAdmin(c.ClaimType, c.ClaimValue)))
            {
                return Get(false);
            }

            // Company ids from matching claims of both sources and from the policy cache are
            // merged and de-duplicated; an empty result yields no companies.
            var companyIds = claimList.Where(c => claimTypes.Contains(c.Type)).Select(c => c.Value)
                .Concat(storedClaims.Where(c => claimTypes.Contains(c.ClaimType)).Select(c => c.ClaimValue))
                .Concat(policyCompanyIds)
                .Distinct()
                .ToList();

            // companyIds is an in-memory list, which EF Core translates into an IN condition on
            // the company id.
            return Get(false).Where(c => companyIds.Contains(c.Id));
        }

        private static bool IsSystemAdmin(string type, string value)
        {
            // The value must parse as boolean true: True or true grants access, while 1 or yes
            // does not.
            return type == "SystemAdmin" && bool.TryParse(value, out var isAdmin) && isAdmin;
        }

        private async Task<Company> InsertCompanyAsync(string companyId, CompanyNames names, PostgresConnectionInfo connection, string legacyServerId, int number)
        {
            // An unknown legacy server id gives LegacyServerNumber 0 rather than an error.
            var legacyServer = await context.LegacyServers.AsNoTracking().FirstOrDefaultAsync(s => s.Id == legacyServerId);
            var now = DateTime.Now;
            // Added and Updated get the same local time, read once.
            var company = new Company
            {
                Id = companyId,
                Name = names?.Name,
                ConnectionString = connection.ToString(),
                LegacyServerNumber = legacyServer?.Number ?? 0,
                Number = number,
                Added = now,
                Updated = now
            };

            await AddAsync(company);

            // The new company's connection string reaches the configuration on reload.
            ((IConfigurationRoot)configuration).Reload();
            return company;
        }

        /// <summary>
        /// Keeps the company's names in the setup record of its own database, making the record
        /// when the database has none.
        /// </summary>
        private async Task WriteSetupNamesAsync(string companyId, CompanyNames names)
        {
            await using var companyDb = companyDbFactory.CreateDbContextFromCompanyId(companyId);
            var setup = await companyDb.SystemSetup.FirstOrDefaultAsync(s => s.Id == SystemSetupRepository.SetupRecordId);
            // When the database has no record with the fixed id, one is created so that the names
            // have a record to go in.
            if (setup == null)
            {
                setup = new SystemSetup { Id = SystemSetupRepository.SetupRecordId };
                companyDb.SystemSetup.Add(setup);
            }

            // Null names clear all three fields rather than keeping the old values.
            setup.Name = names?.Name;
            setup.ShortName = names?.ShortName;
            setup.Initials = names?.Initials;
            await companyDb.SaveChangesAsync();
        }

        private static string Quote(string identifier)
        {
            // Wraps the name in double quotes and doubles any quote inside it, so my"db becomes
            // "my""db" and keeps its case and spaces.
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }
    }
}
