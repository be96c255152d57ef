/*
 * Migrates one company's database in a Hangfire job. ScheduleMigrationAsync only enqueues
 * MigrateAsync, which backs the company up, applies the migration and, if the migration fails,
 * recreates the database and restores that backup. Each stage publishes a CompanyMigrationStatus
 * value on one subscription topic. A failed backup stops the job before the database is touched.
 * Every failure is caught and logged, so the job ends without an exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Backups.Models;
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using CalvaTra.Core.Modules.Configuration.Migrations.Events;
using Hangfire;
using HotChocolate.Subscriptions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Core.Modules.Configuration.Migrations.Services
{
    /// <summary>
    /// Brings a company's database to a given migration in a background job. The database is
    /// backed up first; when the migration fails it is cleaned up and the backup restored. Each
    /// step is sent to the "CompanyMigrationStatus" subscription.
    /// </summary>
    public class MigrationsService
    {
        /// <summary>
        /// Subscribers must listen on this topic name to follow a migration.
        /// </summary>
        private const string StatusTopic = "CompanyMigrationStatus";

        private readonly ICompanyDbContextFactory companyDbFactory;
        private readonly CompanyBackupsService backupsService;
        private readonly ITopicEventSender eventSender;
        private readonly ILogger<MigrationsService> logger;

        public MigrationsService(ICompanyDbContextFactory companyDbFactory, CompanyBackupsService backupsService, ITopicEventSender eventSender, ILogger<MigrationsService> logger)
        {
            this.companyDbFactory = companyDbFactory;
            this.backupsService = backupsService;
            this.eventSender = eventSender;
            this.logger = logger;
        }

        public Task ScheduleMigrationAsync(string companyId, string migration)
        {
            // Hangfire stores the expression and runs it later, possibly after this request has
            // ended; the returned task completes at once and says nothing about the migration.
            BackgroundJob.Enqueue<MigrationsService>(s => s.MigrateAsync(companyId, migration));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Public so Hangfire can invoke it by expression. Failures end as a Failed status rather
        /// than an exception, so the job is not run again over a restored database.
        /// </summary>
        public async Task MigrateAsync(string companyId, string migration)
        {
            CompanyBackup backup;
            try
            {
                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.BackingUp);
                backup = await backupsService.RunBackupNowAsync(companyId);
                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.Backed);
            }
            catch (Exception e)
            {
                // Without a backup there would be nothing to restore, so the migration is skipped.
                logger.LogError(e, "Backing up company {CompanyId} before migrating it failed; the migration was not applied.", companyId);
                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.Failed);
                return;
            }

            try
            {
                await using var context = companyDbFactory.CreateDbContextFromCompanyId(companyId, true);
                // IMigrator brings the database to the named migration, which can apply newer
                // migrations or revert ones applied after it.
                await context.Database.GetService<IMigrator>().MigrateAsync(migration);
                logger.LogInformation("Company {CompanyId} migrated to {Migration}.", companyId, migration);
                // Only a caught migration failure reaches the restore steps below.
                return;
            }
            catch (Exception e)
            {
                logger.LogError(e, "Migrating company {CompanyId} to {Migration} failed; restoring the backup {Backup}.", companyId, migration, backup.Name);
                // Failed is sent before the restore starts; a failed restore sends it a second
                // time.
                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.Failed);
            }

            try
            {
                // The same connection is used to recreate the database and to restore into it.
                var connection = backupsService.GetCompanyConnection(companyId);
                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.CleaningUpCompanyDatabase);
                await backupsService.RecreateDatabaseAsync(connection);
                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.CompanyDatabaseCleaned);

                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.RestoreBackup);
                // The backup file is read from the company's backups folder under the name that
                // RunBackupNowAsync returned.
                await backupsService.RestoreFileAsync(Path.Combine(await backupsService.GetBackupsPathAsync(companyId), backup.Name), connection);
                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.RestoreBackupComplete);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Restoring the backup {Backup} of company {CompanyId} failed.", backup.Name, companyId);
                await eventSender.SendAsync(StatusTopic, CompanyMigrationStatus.Failed);
            }
        }
    }
}
