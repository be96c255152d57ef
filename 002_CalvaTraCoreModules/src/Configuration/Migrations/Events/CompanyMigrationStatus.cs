/*
 * Lists the steps and outcomes of a company migration; the CompanyMigrationStatus subscription
 * publishes these values unchanged.
 */
using CalvaTra.Core.Modules.Configuration.Migrations.Models;

namespace CalvaTra.Core.Modules.Configuration.Migrations.Events
{
    public enum CompanyMigrationStatus
    {
        BackingUp,
        Backed,

        Failed,
        CleaningUpCompanyDatabase,
        CompanyDatabaseCleaned,
        RestoreBackup, 
        RestoreBackupComplete,
        BackupDownloadComplete


    }
}
