namespace CalvaTra.Core.Modules.Configuration.Backups.Models
{
    /// <summary>
    /// The JSON written in the metadata header at the top of a backup file.
    /// </summary>
    public class CompanyBackupMetadata
    {
        public string CompanyId { get; set; }
        public string CompanyName { get; set; }
    }
}
