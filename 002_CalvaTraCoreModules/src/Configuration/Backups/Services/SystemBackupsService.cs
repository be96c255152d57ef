using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Core.Modules.Configuration.Backups.Services
{
    /// <summary>
    /// Backups that belong to no company, kept in the backups folder itself.
    /// </summary>
    public class SystemBackupsService
    {
        private readonly CompanyBackupsService companyBackupsService;

        public SystemBackupsService(CompanyBackupsService companyBackupsService)
        {
            this.companyBackupsService = companyBackupsService;
        }

        public async Task<IActionResult> DownloadBackupAsync(string backupName)
        {
            return CompanyBackupsService.Download(await companyBackupsService.GetBackupsPathAsync(), backupName);
        }
    }
}
