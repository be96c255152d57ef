namespace CalvaTra.Core.Modules.Configuration.Backups.Models
{
    /// <summary>
    /// A backup file of a company; CompanyId is null for a backup kept outside any company's
    /// folder, and CompanyName comes from the file's metadata header when it has one.
    /// </summary>
    public class CompanyBackup : BackupFileInfo
    {
        public string CompanyId { get; set; }
        public string CompanyName { get; set; }
    }
}
