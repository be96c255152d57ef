namespace CalvaTra.Core.Modules.Configuration.Companies.Models
{
    /// <summary>
    /// One export folder of a bulk import and how far its steps have gone; a step not finished
    /// yet has no status.
    /// </summary>
    public class CompanyImportStatus
    {
        public string Name { get; set; }
        public string FolderName { get; set; }
        public long Size { get; set; }
        public CompanyImportCreateStatuses? DatabaseCreationStatus { get; set; }
        public CompanyImportDataStatuses? DataImportStatus { get; set; }
        public CompanyImportMigrateStatuses? MigrationStatus { get; set; }
    }
}
