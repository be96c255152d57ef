/*
 * Serves backup downloads to users who pass the CompanyAdmin policy, choosing the backup source by
 * whether a company id is given. Without a company id the caller must also be a system admin, and
 * the file comes from the system backups. With one, the caller must be an admin for that company,
 * and the file comes from that company's backups. Either failed check returns 401, and the
 * services build the successful response themselves.
 */
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(Policy = "CompanyAdmin")]
    public class BackupsController : Controller
    {
        private readonly CompanyBackupsService companyBackupsService;
        private readonly SystemBackupsService systemBackupsService;
        private readonly UserAuthorizationService userAuthorizationService;

        public BackupsController(
            CompanyBackupsService companyBackupsService,
            SystemBackupsService systemBackupsService,
            UserAuthorizationService userAuthorizationService)
        {
            this.companyBackupsService = companyBackupsService;
            this.systemBackupsService = systemBackupsService;
            this.userAuthorizationService = userAuthorizationService;
        }

        #region — Download Backup —
        [HttpGet("download")]
        public async Task<IActionResult> DownloadBackupAsync(
            string backupName,
            string companyId = null)
        {
            // An empty string is treated the same as a missing value, so "?companyId=" takes the
            // system-backup path.
            if (string.IsNullOrEmpty(companyId))
            {
                var authorizedSystemAdmin = await this.userAuthorizationService.AuthorizedSystemAdminAsync(this.User);

                if (authorizedSystemAdmin)
                    return await this.systemBackupsService.DownloadBackupAsync(backupName);

                else
                    return this.Unauthorized();
            }

            // Unlike the system check, this call receives only the company id from the query, not
            // this.User.
            var authorizedAdmin = await this.userAuthorizationService.AuthorizedAdminAsync(companyId);

            if (authorizedAdmin)
                return await this.companyBackupsService.DownloadBackupAsync(backupName, companyId);

            else
                return this.Unauthorized();
        }
        #endregion
    }
}
