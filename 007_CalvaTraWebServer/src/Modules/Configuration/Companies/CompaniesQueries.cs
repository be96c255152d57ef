/*
 * GraphQL query fields added to the root Query type for company configuration: listing companies
 * visible to the caller, finding companies with no linked station, browsing and reading backups,
 * looking up companies by id or name, suggesting and checking company numbers, and reporting seed
 * data and bulk import options. Services are injected into each resolver per call, and the class
 * keeps no state of its own. Several resolvers open their own ApplicationDbContext from the
 * factory. Access is controlled either by policy attributes on the field or by checks inside the
 * method that return empty results or null instead of failing.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Backups.Models;
using CalvaTra.Core.Modules.Configuration.Backups.Services;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.WebServer.Configuration;
using CalvaTra.WebServer.Modules.Configuration.Companies.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using AuthorizeAttribute = HotChocolate.AspNetCore.Authorization.AuthorizeAttribute;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Authorization.Contexts;

namespace CalvaTra.WebServer.Modules.Configuration.Companies
{
    [ExtendObjectType(OperationTypeNames.Query)]
    public class CompaniesQueries
    {
        /// <summary>
        ///     Get all of the companies that are associates of the current user.
        /// </summary>
        [UseProjection]
        [UseFiltering]
        public async Task<IQueryable<Company>> CompaniesAsync([Service] CompaniesService service, [Service] IHttpContextAccessor contextAccessor, [Service] UserManager<User> userManager)
        {
            // Loads the User entity for the request's principal so its database Id can be passed
            // on together with the principal's claims.
            User user = await userManager.GetUserAsync(contextAccessor.GetUser());
            return service.GetCompaniesIsAssociateOf(user.Id, contextAccessor.GetUser().Claims);
        }

        /// <summary>
        ///     Get all the companies configured in this installation which are not linked to any station.
        /// </summary>
        [Authorize(Policy = "CompanyAdmin")]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Company> CompaniesNotLinked([Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // The context has to outlive this method, because the returned query only runs after
            // the filtering and sorting middleware have composed onto it.
            ApplicationDbContext context = factory.CreateDbContext();
            // This is not executed here; EF translates it as a subquery inside the next statement.
            IQueryable<int> legacyServerNumbers = context.LegacyServers.Select(l => l.Number);
            // Keeps companies whose LegacyServerNumber matches no existing server; with servers
            // numbered 1 and 2, a company on server 3 is returned.
            return context.Companies.Where(c => !legacyServerNumbers.Contains(c.LegacyServerNumber));
        }

        /// <summary>
        ///     Get all of the company backups that are found in the file system.
        /// </summary>
        /// <param name="companyId">Optional id of the company to filter the backups by.</param>
        public async Task<List<CompanyBackup>> CompanyBackups([Service] CompanyBackupsService backupsService, [Service] IHttpContextAccessor accessor,
            [Service] IAuthorizationService authorizationService, string companyId = null)
        {
            // With no company id, a system admin receives every backup found; the second argument
            // requests all companies rather than one.
            if (string.IsNullOrEmpty(companyId) && (await authorizationService.AuthorizeAsync(accessor.GetUser(), new GlobalZeroContext(), "SystemAdmin")).Succeeded)
            {
                List<CompanyBackup> allBackups = await backupsService.FindBackupFilesAsync(companyId, true);
                return allBackups;
            }

            // With a company id, access is granted by a CompanyAdmin claim whose value equals the
            // id, by the CompanyAdmin policy for that company, or by system admin rights, checked
            // in that order and stopping at the first success.
            if (companyId != null && (accessor.GetUser().HasClaim("CompanyAdmin", companyId) 
                                      || (await authorizationService.AuthorizeAsync(accessor.GetUser(), new AuthorizedCompanyContext(companyId), "CompanyAdmin")).Succeeded
                                      || (await authorizationService.AuthorizeAsync(accessor.GetUser(), new GlobalZeroContext(), "SystemAdmin")).Succeeded))
            {
                List<CompanyBackup> companyBackups = await backupsService.FindBackupFilesAsync(companyId, false);
                return companyBackups;
            }

            // Every other case, including a missing id for a non-system-admin, yields an empty
            // list rather than an error.
            return new List<CompanyBackup>();
        }

        /// <summary>
        ///     Get a single company by id.
        /// </summary>
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Company> Company([Service] CompaniesService companiesService, [Service] UserAuthorizationService authService, string id)
        {
            // The field policy alone is not enough here; the caller must also administer this
            // specific company, otherwise the exception is reported as a GraphQL error.
            if (await authService.AuthorizedAdminAsync(id))
            {
                return await companiesService.GetByIdAsync(id, true);
            }
            throw new Exception("You are not authorized to access the company.");
        }

        /// <summary>
        /// Get a company based on the company name
        /// </summary>
        [Authorize(Policy = "SystemAdmin")]
        public Task<Company> CompanyByName([Service] IDbContextFactory<ApplicationDbContext> factory, string name)
        {
            // Lowering both sides makes the match case-insensitive; if several companies share the
            // name the first is returned, and null if none match.
            return factory.CreateDbContext().Companies.Where(c => c.Name.ToLower() == name.ToLower()).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Determines the next available company number for the legacy server id specified.
        /// </summary>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<CompanyNextNumber> CompanyNextNumber(string legacyServerId, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            ApplicationDbContext context = factory.CreateDbContext();
            // An unknown legacyServerId gives null, and the query below then uses server number 0.
            LegacyServer? legacyServer = await context.LegacyServers.FirstOrDefaultAsync(s => s.Id == legacyServerId);

            // Takes the highest existing number on that server plus one: a highest of 7 gives 8,
            // and no companies give 0 + 1 = 1.
            return new CompanyNextNumber()
            {
                Number = ((await context.Companies.Where(c => c.LegacyServerNumber == (legacyServer == null ? 0 : legacyServer.Number)).OrderByDescending(c => c.Number).FirstOrDefaultAsync())?.Number ?? 0) + 1
            };
        }

        /// <summary>
        /// Get the list of seed data options that's configured.
        /// </summary>
        [Authorize(Policy = "SystemAdmin")]
        public List<SeedDataOption> CompanySeedData([Service] SeedDataService seedDataService)
        {
            return seedDataService.GetCompanySeedData();    
        }

        /// <summary>
        /// Get the company name from a backup file; none unless the user administers the company,
        /// or the system for the system backups.
        /// </summary>
        public async Task<string?> CompanyBackupName([Service] CompanyBackupsService backupsService, [Service] UserAuthorizationService authService, string backupName, string? companyId = null)
        {
            // An empty company id refers to the system backups and requires system admin rights;
            // otherwise the caller must administer the given company.
            if (!(string.IsNullOrEmpty(companyId) ? await authService.AuthorizedSystemAdminAsync() : await authService.AuthorizedAdminAsync(companyId)))
            {
                return null;
            }

            string backupsPath = await backupsService.GetBackupsPathAsync(companyId);
            // An empty configured path falls back to the current working directory.
            string backupsFolder = Path.GetFullPath(string.IsNullOrEmpty(backupsPath) ? "." : backupsPath);
            // GetFullPath resolves ".." segments, so a backupName such as "../other.sql" ends up
            // outside the folder and is rejected by the check below.
            string companyBackupPath = Path.GetFullPath(Path.Combine(backupsFolder, backupName));

            if (!IsInsideFolder(backupsFolder, companyBackupPath))
            {
                return null;
            }

            // Only the first four lines are read, since just the metadata header is needed.
            List<string> fileLines = File.ReadLines(companyBackupPath).Take(4).ToList();

            // Files marked on their first line carry JSON metadata on the third line.
            if (fileLines.First().Contains("<SOLMEREN_METADATA>"))
            {
                // Removes the SQL comment prefix so that only the JSON remains.
                string? metaData = fileLines[2].Replace("-- ", "");
                CompanyBackupMetadata? companyMetadata = JsonConvert.DeserializeObject<CompanyBackupMetadata>(metaData);
                return companyMetadata?.CompanyName;
            }
            return null;
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // Adding a trailing separator stops "/backups" from matching "/backups2/file"; the
            // ordinal comparison is also case-sensitive.
            string root = Path.EndsInDirectorySeparator(folder) ? folder : folder + Path.DirectorySeparatorChar;
            return path.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Get all bulk imports in the system
        /// </summary>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<List<CompanyImportStatus>> CompanyImportOptions([Service] BulkImportService bulkImportService)
        {
            List<CompanyImportStatus> companyImports = await bulkImportService.BulkImportStatusAsync();
            return companyImports;
        }

        /// <summary>
        ///     Determines if a company number is valid for a particular station.
        /// </summary>
        [Authorize(Policy = "CompanyAdmin")]
        public bool CompanyNumberValid(int legacyServerNumber, int number, [GraphQLDescription("The company ID of the company that we are checking for so that it doesn't become it's own duplicate.")] string companyId, [Service] CompaniesService companiesService)
        {
            // The company's own id is excluded from the check so that it keeps its current number
            // while being edited; the result is inverted, so a number in use returns false.
            return !companiesService.CompanyNumberInUse(legacyServerNumber, number, companyId);
        }
    }
}
