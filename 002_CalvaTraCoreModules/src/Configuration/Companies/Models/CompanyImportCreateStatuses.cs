/*
 * Outcomes that the database creation step of a bulk import reports.
 */
namespace CalvaTra.Core.Modules.Configuration.Companies.Models
{
    public enum CompanyImportCreateStatuses
    {
        Progress,
        Finished,
        Error
    }
}
