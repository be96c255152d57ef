/*
 * Outcomes that the migration step of a bulk import reports.
 */
namespace CalvaTra.Core.Modules.Configuration.Companies.Models
{
    public enum CompanyImportMigrateStatuses
    {
        Progress,
        Finished,
        Error
    }
}
