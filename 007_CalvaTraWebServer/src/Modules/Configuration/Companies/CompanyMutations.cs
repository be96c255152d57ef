using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Authorization.Contexts;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using CalvaTra.Core.Modules.Configuration.Migrations.Services;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.DataModels.Configurations;
using CalvaTra.WebServer.Configuration;
using CalvaTra.WebServer.Lib.GraphQL;
using CalvaTra.WebServer.Modules.Configuration.Companies.Inputs;
using CalvaTra.WebServer.Modules.Configuration.Companies.Models;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Npgsql;
using AuthorizeAttribute = HotChocolate.AspNetCore.Authorization.AuthorizeAttribute;

namespace CalvaTra.WebServer.Modules.Configuration.Companies
{
    [ExtendObjectType(OperationTypeNames.Mutation)]
    public class CompanyMutations
    {
        private static async Task<bool> IsAuthorized(string companyId, IHttpContextAccessor accessor, IAuthorizationService authorizationService)
        {
            var result = await authorizationService.AuthorizeAsync(accessor.GetUser(), new AuthorizedCompanyContext(companyId), Policies.CompanyAdmin);

            return result.Succeeded;
        }

        /// <summary>
        /// Allows the saving of both general and localized configuration values at the same time
        /// </summary>
        /// <param name="input">
        /// A <see cref="CompanyUpdateInput" /> type
        /// </param>
        /// <param name="companies">
        /// The Companies service
        /// </param>
        /// <param name="authorizationService">
        /// Authorization service used to identify if the currently logged in user is a sysadmin
        /// </param>
        [Authorize(Policy = Policies.CompanyAdmin)]
        public async Task<Company> CompanyUpdate(CompanyUpdateInput input, [Service] CompaniesService companies, [Service] UserAuthorizationService authorizationService, [Service] CompanyThemeConfigurationService themeConfigurationService)
        {

            // This is evaluated once. It decides both whether LegacyServerNumber is taken from the
            // input and whether the number-in-use check is skipped.
            var sysAdmin = await authorizationService.AuthorizedSystemAdminAsync();


            var company = await companies.GetByIdAsync(input.Id, true);
            company.Name = input.Name;
            company.ClientAppUrl = input.ClientAppUrl;
            company.PublicUrl = input.PublicUrl;
            // The theme is written through its own service before the number check below, and
            // nothing in this method reverts it if a later step throws.
            await themeConfigurationService.SetConfigurationValueAsync(new CompanyThemeKey(company.Id), new ThemePreference(input.ThemeName, input.ThemeMode), false, company.Id);

            if (sysAdmin)
            {
                // Only system admins can move a company to another legacy server. For others the
                // stored value stays.
                company.LegacyServerNumber = input.LegacyServerNumber;
            }

            //user can stay at the same number, otherwise lets check if the number is in use for this server
            if (sysAdmin || !companies.CompanyNumberInUse(input.LegacyServerNumber, input.Number, input.Id))
            {
                company.Number = input.Number;
            }
            // The limit is checked before UpdateAsync is reached, so nothing gets past this point
            // with a number of 65 or more. For example, 64 is accepted and 65 throws.
            if (input.Number > 64)
            {
                throw new Exception("Company number must be less than 65");
            }

            // ShortName and Initials are handed to UpdateAsync instead of being set on the entity
            // here.
            return await companies.UpdateAsync(company, input.ShortName, input.Initials);
        }

        /// <summary>
        /// Verifies a PostgreSQL database connection and returns
        /// the result of the connection attempt
        /// </summary>
        /// <param name="server">
        /// The database server
        /// </param>
        /// <param name="database">
        /// The database name
        /// </param>
        /// <param name="port">
        /// The database port
        /// </param>
        /// <param name="userId">
        /// The database user
        /// </param>
        /// <param name="password">
        /// The database password
        /// </param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public async Task<CompanyConnectionStringVerificationResult> CompanyConnectionStringVerify(string server, string database, int port, string userId, string password)
        {
            // Any exception, whether from building the connection string or from opening the
            // connection, becomes a failed result carrying its message instead of propagating.
            // Success means a connection actually opened.
            try
            {
                var cs = new PostgresConnectionInfo() { Server = server, Database = database, Port = port, UserId = userId, Password = password }.ToString();

                // await using disposes the connection when the try block exits, on both paths.
                await using var conn = new NpgsqlConnection(cs);
                await conn.OpenAsync();
            }
            catch (Exception ex)
            {
                return new CompanyConnectionStringVerificationResult()
                {
                    Message = ex.Message,
                    Success = false
                };
            }

            return new CompanyConnectionStringVerificationResult()
            {
                Success = true,
            };
        }

        /// <summary>
        /// Renames a company's database
        /// </summary>
        /// <param name="companyId">The id of the company</param>
        /// <param name="name">The new name of the company's database</param>
        /// <param name="companiesService">
        /// The Companies service.
        /// </param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public async Task<Company> CompanyDatabaseRename(string companyId, string name, [Service] CompaniesService companiesService)
        {
            var result = await companiesService.RenameCompanyDatabaseAsync(companyId, name);
            return result;
        }

        /// <summary>
        /// Updates a company's connection
        /// </summary>
        /// <param name="companyId">
        /// The Id of the company to update
        /// </param>
        /// <param name="server">
        /// The database server
        /// </param>
        /// <param name="database">
        /// The database name
        /// </param>
        /// <param name="port">
        /// The database port
        /// </param>
        /// <param name="userId">
        /// The database user
        /// </param>
        /// <param name="password">
        /// The database password
        /// </param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public async Task<Company> CompanyConnectionUpdate(string companyId, String server, string database, Int32 port, string userId, string password, [Service] IDbContextFactory<ApplicationDbContext> factory, [Service] IConfiguration configuration)
        {
            // Writes straight to the application database's Companies table rather than going
            // through CompaniesService.
            var context = factory.CreateDbContext();
            var connectionString = new PostgresConnectionInfo() { Server = server, Database = database, Port = port, UserId = userId, Password = password }.ToString();
            var company = await context.Companies.FirstOrDefaultAsync(c => c.Id == companyId);
            company.ConnectionString = connectionString;
            await context.SaveChangesAsync();
            // The cast requires the registered IConfiguration to be an IConfigurationRoot.
            // Otherwise it throws InvalidCastException after the save has already happened.
            var configurationRoot = (IConfigurationRoot)configuration;
            // Reload makes every configuration provider re-read its source after the new
            // connection string has been saved.
            configurationRoot.Reload();
            return company;
        }

        /// <summary>
        /// Applies a database migration
        /// </summary>
        /// <param name="companyId">
        /// The company Id
        /// </param>
        /// <param name="migration">
        /// The migration name
        /// </param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public async Task<Migration> CompanyMigrationApply(string companyId, string migration, [Service] MigrationsService migrationsService)
        {
            await migrationsService.ScheduleMigrationAsync(companyId, migration);
            // The migration is only scheduled, so the returned status is always Pending regardless
            // of what the migration later does.
            return new Migration(migration, Core.Modules.Configuration.Migrations.Models.MigrationStatus.Pending) { CompanyId = companyId };
        }

        /// <summary>
        /// Duplicates a company with a new name and database
        /// </summary>
        /// <param name="companiesService">
        /// The Companies service.
        /// </param>
        /// <param name="sourceCompanyId">The id of the company to duplicate from</param>
        /// <param name="name">The name of the new company</param>
        /// <param name="connection">The company database connection info</param>
        /// <param name="number">The client number of the new company</param>
        /// <param name="legacyServerId">The declared legacy server number</param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public CompanyDuplicateStatusMessage CompanyDuplicate(string sourceCompanyId, int number, string legacyServerId, CompanyNames name, PostgresConnectionInfo connection, [Service] CompaniesService companiesService)
        {
            // Checked before anything is queued, so no duplication event is created for an empty
            // or blank source id.
            if (sourceCompanyId.IsNullOrWhitespace())
            {
                throw new Exception("The Source Company Id cannot be empty");
            }

            var eventId = companiesService.DuplicateCompany(sourceCompanyId, number, legacyServerId, name, connection);
            // The event id is returned as a string with status Queued. Duplication continues after
            // this mutation returns.
            return new CompanyDuplicateStatusMessage(eventId.ToString(), CompanyEventStatus.Queued, "Duplication started");
        }

        /// <summary>
        /// Create a new company with optional location and database connection
        /// </summary>
        /// <param name="companiesService">
        /// The Companies service.
        /// </param>
        /// <param name="names">A collection of localized names for the new company</param>
        /// <param name="seedData">A collection of select seed data items to install in the company's database during creation</param>
        /// <param name="connection">The company database connection info</param>
        /// <param name="legacyServerId">The declared legacy server number</param>
        /// <param name="number">The client number of the new company</param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public CompanyAddStatusMessage CompanyAdd(CompanyNames names, List<SeedDataOption> seedData, PostgresConnectionInfo connection, string legacyServerId, int number, [Service] CompaniesService companiesService)
        {
            // Same limit as CompanyUpdate, enforced before the add is queued. 64 is accepted and
            // 65 is rejected.
            if (number > 64)
            {
                throw new Exception("Company number must be less than 65");
            }
            var eventId = companiesService.Add(names, seedData, connection, legacyServerId, number);
            // The status is Queued. Company creation continues after the mutation returns.
            return new CompanyAddStatusMessage(eventId, CompanyEventStatus.Queued, "Company creation started");
        }

        /// <summary>
        /// Create a new company using the data within a backup file as the initial database setup
        /// </summary>
        [Authorize(Policy = Policies.SystemAdmin)]
        public async Task<CompanyRestoreStatusMessage> CompanyAddWithBackupAsync(CompanyNames names, PostgresConnectionInfo connection, string legacyServerId, int number,
        [Service] CompaniesService companiesService, [Service] CompanyBackupsService companyBackupsService, [Service] CompanyBackupsService backupsService, string backupName, string? companyBackupId = null)
        {
            // A null or empty name is rejected before any path is built.
            if (string.IsNullOrEmpty(backupName))
            {
                throw new Exception("File or backup name must be specified.");
            }

            // The folder searched depends on companyBackupId, which may be null.
            var backupsPath = await companyBackupsService.GetBackupsPathAsync(companyBackupId);

            var backupFilePath = System.IO.Path.Combine(backupsPath, backupName);

            // Only the combined file path is passed on. The restore runs under the returned event
            // id after this method returns.
            var eventId = companiesService.AddWithBackup(names, connection, legacyServerId, number, backupFilePath);

            return new CompanyRestoreStatusMessage(eventId, CompanyEventStatus.Queued, "Company restore started");
        }

        /// <summary>
        /// Deletes a company from the database
        /// </summary>
        /// <param name="id">The id of the company to delete</param>
        /// <param name="deleteDatabase">Whether to also delete the database for the company</param>
        /// <param name="dbFactory">The database factory for creating a database context using a company id.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="factory">The database factory for the application database</param>
        /// <param name="configuration">The system configuration</param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public async Task<CompanyDeleteStatus> CompanyDeleteAsync(string id, bool deleteDatabase, [Service] ICompanyDbContextFactory dbFactory, [Service] ILogger<CompanyMutations> logger, [Service] IDbContextFactory<ApplicationDbContext> factory, [Service] IConfiguration configuration)
        {
            // The company row is removed and saved before the database is dropped, so if the drop
            // fails the row is still gone.
            var context = factory.CreateDbContext();
            var company = await context.Companies.FirstOrDefaultAsync(c => c.Id == id);
            context.Remove(company);
            await context.SaveChangesAsync();

            if (deleteDatabase)
            {
                try
                {
                    var dbContext = dbFactory.CreateDbContextFromCompanyId(id, multitenancy: false);
                    // EnsureDeletedAsync drops the database if it exists and does nothing if it
                    // does not.
                    await dbContext.Database.EnsureDeletedAsync();
                }
                catch (PostgresException dex)
                {
                    #pragma warning disable S2139
                    // The wrapper adds the failing SQL text to the message and keeps the
                    // PostgresException as the inner exception. When BatchCommand is null, the
                    // statement part is empty.
                    var ex = new Exception($"Statement: {dex.BatchCommand?.CommandText} \nThrew error: {dex.Message}", dex);
                    #pragma warning restore
                    logger.LogError(ex, "An error occured while deleting the database.");
                    // The error is logged and then rethrown, so the caller sees the failure even
                    // though the company row is already deleted.
                    throw ex;
                }
            }

            //let the configuration refresh.
            var configurationRoot = (IConfigurationRoot)configuration;
            // Reload runs on every successful path, whether or not the database was deleted.
            configurationRoot.Reload();

            return new CompanyDeleteStatus()
            {
                CompanyId = id,
                Log = "Company has been deleted"
            };
        }

        /// <summary>
        /// Updates the companies logo
        /// </summary>
        /// <param name="companyId">
        /// The Id of the company who's logo is being uploaded
        /// </param>
        /// <param name="file">
        /// The uploaded logo image
        /// </param>
        /// <param name="dbfactory">
        /// The company database factory
        /// </param>
        /// <param name="accessor">
        /// The current <see cref="IHttpContextAccessor" />
        /// </param>
        /// <param name="authorizationService">
        /// The current <see cref="IAuthorizationService" />
        /// </param>
        /// <param name="factory">
        /// The <see cref="ApplicationDbContext" /> factory
        /// </param>
        [Authorize(Policy = Policies.CompanyAdmin)]
        public async Task<Company> CompanyLogoUpload(string companyId, [GraphQLType(typeof(NonNullType<UploadType>))] IFile file, [Service] ICompanyDbContextFactory dbfactory,
        [Service] IHttpContextAccessor accessor, [Service] IAuthorizationService authorizationService, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // CompanyAdmin is checked against this companyId argument specifically, not just in
            // general.
            var isAuthorized = await IsAuthorized(companyId, accessor, authorizationService);

            if (!isAuthorized)
            {
                throw new UnauthorizedAccessException("You do not have sufficient priviledge to upload a logo to this company.");
            }

            using (var ms = new System.IO.MemoryStream())
            {
                // The whole upload is buffered in memory before it is stored, so the file size is
                // bounded by available memory.
                await file.OpenReadStream().CopyToAsync(ms);
                var context = dbfactory.CreateDbContextFromCompanyId(companyId, multitenancy: false);
                // Settings are read from the SystemSetup row whose Id is "#" in the company's own
                // database.
                var setup = await context.SystemSetup.FirstOrDefaultAsync(s => s.Id == "#");
                setup.Logo = ms.ToArray(); //<-- save logo as a byte array
                await context.SaveChangesAsync();

                // The returned company is read from the application database through a separate
                // context, not from the company database just written.
                var company = await factory.CreateDbContext().Companies.FirstOrDefaultAsync(c => c.Id == companyId);
                return company;
            }
        }

        /// <summary>
        /// Updates the companies icon
        /// </summary>
        /// <param name="companyId">
        /// The Id of the company who's icon is being uploaded
        /// </param>
        /// <param name="file">
        /// The uploaded icon image
        /// </param>
        /// <param name="dbfactory">
        /// The company database factory
        /// </param>
        /// <param name="accessor">
        /// The current <see cref="IHttpContextAccessor" />
        /// </param>
        /// <param name="authorizationService">
        /// The current <see cref="IAuthorizationService" />
        /// </param>
        /// <param name="factory">
        /// The <see cref="ApplicationDbContext" /> factory
        /// </param>
        [Authorize(Policy = Policies.CompanyAdmin)]
        public async Task<Company> CompanyIconUpload(string companyId, [GraphQLType(typeof(NonNullType<UploadType>))] IFile file, [Service] ICompanyDbContextFactory dbfactory,
        [Service] IHttpContextAccessor accessor, [Service] IAuthorizationService authorizationService, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // Same company-specific CompanyAdmin check as the logo upload.
            var isAuthorized = await IsAuthorized(companyId, accessor, authorizationService);

            if (!isAuthorized)
            {
                throw new UnauthorizedAccessException("You do not have sufficient priviledge to upload a icon to this company.");
            }

            using (var ms = new System.IO.MemoryStream())
            {
                await file.OpenReadStream().CopyToAsync(ms);
                var context = dbfactory.CreateDbContextFromCompanyId(companyId, multitenancy: false);
                // Same "#" setup row as the logo. Only the Icon column is replaced.
                var setup = await context.SystemSetup.FirstOrDefaultAsync(s => s.Id == "#");
                setup.Icon = ms.ToArray();
                await context.SaveChangesAsync();

                var company = await factory.CreateDbContext().Companies.FirstOrDefaultAsync(c => c.Id == companyId);
                return company;
            }
        }
    }
}
