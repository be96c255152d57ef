/*
 * Outcomes that the data import step of a bulk import reports.
 */
namespace CalvaTra.Core.Modules.Configuration.Companies.Models
{
    public enum CompanyImportDataStatuses
    {
        Progress,
        Finished,
        Error
    }
}
