using System;
using System.Threading.Tasks;
using CalvaTra.Authorization.Contexts;
using CalvaTra.Core.Modules.Configuration.Backups.Models;
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using CalvaTra.WebServer.Configuration;
using CalvaTra.WebServer.Lib.GraphQL;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CalvaTra.WebServer.Modules.Configuration.Companies
{
    /// <summary>
    /// Extends the single GraphQL Mutation type, so these methods appear as fields on it.
    /// </summary>
    [ExtendObjectType(OperationTypeNames.Mutation)]
    public class CompanyBackupMutations
    {
        /// <summary>
        /// CompanyAdmin is checked against the companyId argument through AuthorizedCompanyContext,
        /// so an admin of one company is refused for another.
        /// </summary>
        private static async Task<bool> IsAuthorized(string companyId, IHttpContextAccessor accessor, IAuthorizationService authorizationService)
        {
            var result = await authorizationService.AuthorizeAsync(accessor.GetUser(), new AuthorizedCompanyContext(companyId), Policies.CompanyAdmin);

            return result.Succeeded;
        }

        /// <summary>
        /// Restores a system backup
        /// </summary>
        /// <param name="backupName">
        /// The name of the backup to restore
        /// </param>
        /// <param name="companyId">
        /// The Id of the company to restore the backup for
        /// </param>
        public async Task<Result> CompanyBackupRestore(string backupName, string companyId, [Service]IHost host, [Service]IHttpContextAccessor accessor, [Service]IAuthorizationService authorizationService)
        {
            var isAuthorized = await IsAuthorized(companyId, accessor, authorizationService);

            if (!isAuthorized)
            {
                throw new UnauthorizedAccessException("You do not have sufficient privileges to restore a backup for this company.");
            }
            
            //Start the restoring proccess in a background task
            Task.Factory.StartNew(async () =>
            {
                // The background work runs after the request ends, so it builds its own DI scope
                // from the host instead of using request-scoped services, which are disposed with
                // the request.
                var scope = host.Services.CreateScope();
                var backupsService = scope.ServiceProvider.GetRequiredService<CompanyBackupsService>();
                await backupsService.RestoreBackupAsync(backupName, companyId);

            }, TaskCreationOptions.LongRunning);

            // Ok only means the restore task was started. Whether it succeeded is not known here,
            // and an exception thrown inside the task does not reach this caller.
            return Result.Ok();
        }

        /// <summary>
        /// Runs a full backup of the database
        /// </summary>
        /// <param name="companyId">
        /// The Id of the company to run the backup for
        /// </param>
        public async Task<Result> CompanyBackupRun(string companyId, [Service]IHost host, [Service]IHttpContextAccessor accessor, [Service]IAuthorizationService authorizationService)
        {
            var isAuthorized = await IsAuthorized(companyId, accessor, authorizationService);

            if (!isAuthorized)
            {
                throw new UnauthorizedAccessException("You do not have sufficient privileges to run a backup for this company.");
            }

            //Start the backup proccess in a background task
            Task.Factory.StartNew(async () =>
            {
                // Uses its own scope for the same reason as the restore: the task outlives the
                // request.
                var scope = host.Services.CreateScope();
                var backupsService = scope.ServiceProvider.GetRequiredService<CompanyBackupsService>();
                await backupsService.RunBackupNowAsync(companyId);

            }, TaskCreationOptions.LongRunning);

            // Ok only means the backup task was started, not that the backup finished.
            return Result.Ok();
        }

        /// <summary>
        /// Deletes a backup
        /// </summary>
        /// <param name="backupName">
        /// The name of the backup
        /// </param>
        /// <param name="companyId">
        /// The Id of the company that owns the backup
        /// </param>
        public async Task<Result> CompanyBackupDelete(
            string companyId,
            string backupName,
             [Service]CompanyBackupsService backupsService, [Service]IHttpContextAccessor accessor, [Service]IAuthorizationService authorizationService)
        {
            var isAuthorized = await IsAuthorized(companyId, accessor, authorizationService);

            if (!isAuthorized)
            {
                throw new UnauthorizedAccessException("You do not have sufficient privileges to delete a backup for this company.");
            }

            // Runs only after the company check passes. The deletion is awaited, so Ok means the
            // service call returned.
            await backupsService.DeleteBackupAsync(backupName, companyId);

            return Result.Ok();
        }

        /// <summary>
        /// Uploads a backup file
        /// </summary>
        /// <param name="file"></param>
        public async Task<CompanyBackup> CompanyBackupUpload([GraphQLType(typeof(NonNullType<UploadType>))]IFile file, [Service]CompanyBackupsService backupsService, [Service]IHttpContextAccessor accessor, [Service]IAuthorizationService authorizationService, string? companyId = null)
        {
            // With a companyId, being CompanyAdmin of that company is enough. With none, the
            // backup belongs to no company and only a system admin may upload it.
            if (!string.IsNullOrEmpty(companyId))
            {
                var isAuthorized = await IsAuthorized(companyId, accessor, authorizationService);

                if (!isAuthorized)
                {
                    throw new UnauthorizedAccessException("You do not have sufficient privileges to upload a backup for this company.");
                }
            }
            else if (!await authorizationService.IsSystemAdminAsync(accessor.GetUser()))
            {
                throw new UnauthorizedAccessException("You do not have sufficient privileges to upload a backup.");
            }

            // companyId is passed on as given, including null or empty for a system-level backup.
            var backup = await backupsService.CreateBackupFromStreamAsync(file.OpenReadStream(), file.Name, companyId);
            return backup;
        }

        /// <summary>
        /// Uploads the tax forms backup file
        /// </summary>
        /// <param name="file">
        /// The backup file
        /// </param>
        [HotChocolate.AspNetCore.Authorization.Authorize(Policy = Policies.SystemAdmin)]
        public async Task<BackupFileInfo> CompanyBackupTaxFormsUpload([Service]IServiceProvider provider, [GraphQLType(typeof(NonNullType<UploadType>))]IFile file)
        {
            var scope = provider.CreateScope();
            var backupsService = scope.ServiceProvider.GetRequiredService<CompanyBackupsService>();
            // The service comes from a scope created here from the injected provider rather than
            // from parameter injection.
            var backup = await backupsService.CreateTaxFormsBackupFromStreamAsync(file.OpenReadStream(), file.Name);

            return backup;
        }

        /// <summary>
        /// Restores the specified backup to the target database
        /// </summary>
        /// <param name="backupName">
        /// The backup file name
        /// </param>
        /// <param name="legacyServerId">
        /// The Id of the legacy server's database to restore to, the string 'All' signifies to restore to every server's database
        /// </param>
        [HotChocolate.AspNetCore.Authorization.Authorize(Policy = Policies.SystemAdmin)]
        public bool CompanyBackupTaxFormsRestore(string backupName, string legacyServerId, [Service]CompanyBackupsService service)
        {
            // Returns true as soon as RestoreTaxFormsBackup returns. The result carries no status
            // from the service.
            service.RestoreTaxFormsBackup(backupName, legacyServerId);

            return true;
        }
    }
}
