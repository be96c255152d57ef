namespace CalvaTra.Core.Modules.Configuration.Companies.Models
{
    /// <summary>
    /// Progress of the migration step of a bulk import for one company; an empty status (no company
    /// id) means no company had the name asked for.
    /// </summary>
    public class CompanyImportMigrateStatus
    {
        public string CompanyId { get; set; }
        public string Name { get; set; }
        public CompanyImportMigrateStatuses? Status { get; set; }
        public string Log { get; set; }
    }
}
