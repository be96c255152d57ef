/*
 * Adds resolvers to the `LegacyServer` GraphQL type, all gated by the CompanyAdmin policy. Runtime
 * data comes from the `ServerManagerService` entry keyed by server id: the service itself, recent
 * resource history and the web URI. File checks run against the server's directory on disk.
 * Companies are matched by `LegacyServerNumber` through a group data loader, which batches every
 * server in one request into a single query. System admins see all matching companies, while other
 * users see only companies they administer.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Models;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Services;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.WebServer.Configuration;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Threading.Tasks;
using AuthorizeAttribute = HotChocolate.AspNetCore.Authorization.AuthorizeAttribute;

namespace CalvaTra.WebServer.Modules.Configuration.LegacyServers.Extensions
{
    [ExtendObjectType(typeof(CalvaTra.Core.Configuration.Database.ApplicationModels.LegacyServer))]
    public class LegacyServerExtensions
    {
        [Authorize(Policy = "CompanyAdmin")]
        public ServerService GetService([Parent] LegacyServer server, [Service] ServerManagerService managerService)
        {
            return managerService.GetRequiredService(server.Id);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public ServerFileErrors GetServerFileErrors([Parent] LegacyServer server)
        {
            List<string> missingFiles = new List<string>();
            // Each of the four configured file names is checked relative to `Directory`, and
            // missing ones are reported by their configured name, not the combined path.
            if (!File.Exists(Path.Combine(server.Directory, server.Fmt))) missingFiles.Add(server.Fmt);
            if (!File.Exists(Path.Combine(server.Directory, server.Par))) missingFiles.Add(server.Par);
            if (!File.Exists(Path.Combine(server.Directory, server.Dll))) missingFiles.Add(server.Dll);
            if (!File.Exists(Path.Combine(server.Directory, server.Application))) missingFiles.Add(server.Application);

            return new ServerFileErrors
            {
                AvailableUpdates = FileInformation.GetAvailableUpdates(server.Directory),
                MissingFiles = missingFiles
            };
        }

        [Authorize(Policy = "CompanyAdmin")]
        public RecentResourceUsage GetRecentResourceUsage([Parent] LegacyServer server, [Service] ServerManagerService managerService)
        {
            ServerService serverService = managerService.GetRequiredService(server.Id);
            bool isRunning = serverService.IsRunning;
            return new RecentResourceUsage
            {
                isRunning = isRunning,
                CpuPercent = serverService.CpuPercentHistory.OrderByDescending(h => h.Date).Take(15).ToList(),
                Memory = serverService.MemoryHistory.OrderByDescending(h => h.Date).Take(15).ToList(),
                WorkingSet = serverService.WorkingSetHistory.OrderByDescending(h => h.Date).Take(15).ToList()
            };
        }

        [Authorize(Policy = "CompanyAdmin")]
        public string WebServerUri([Parent] LegacyServer server, [Service] ServerManagerService managerService)
        {
            return managerService.GetRequiredService(server.Id).WebServerUri;
        }

        [Authorize(Policy = "CompanyAdmin")]
        [UseFiltering, UseSorting]
        public async Task<Company[]> GetCompanies(
            [Parent] LegacyServer server,
            IResolverContext context,
            [Service] IHttpContextAccessor accessor,
            [Service] IAuthorizationService authorizationService,
            [Service] IDbContextFactory<ApplicationDbContext> factory,
            [Service] Core.Modules.Configuration.Companies.Services.CompaniesService companiesService,
            [Service] UserManager<User> userManager)
        {
            var user = accessor.GetUser();
            // System admins skip the per-company filter and get every company on the server.
            var isAdmin = await authorizationService.IsSystemAdminAsync(user);
            if (isAdmin)
            {
                // The loader collects the server numbers of all parents resolved in the request
                // and runs one query for them; `ToLookup` then splits the rows per server number,
                // so a server with no companies gets an empty array.
                return await context.GroupDataLoader<int, Company>(async (keys, ct) =>
                {
                    var companies = await factory.CreateDbContext().Companies
                    .Where(c => keys.Contains(c.LegacyServerNumber))
                    .ToListAsync(ct);
                    return companies.ToLookup(c => c.LegacyServerNumber);
                }).LoadAsync(server.Number);
            }
            // For other users, the ids of the companies they administer are gathered first and
            // captured by the loader below as an extra filter.
            var executingUser = await userManager.GetUserAsync(user);
            var userCompanies = companiesService.GetCompaniesIsAdminOf(executingUser.Id, user.Claims).Select(u => u.Id).ToList();

            return await context.GroupDataLoader<int, Company>(async (keys, ct) =>
            {
                var companies = await factory.CreateDbContext().Companies
                .Where(c => keys.Contains(c.LegacyServerNumber))
                .Where(c => userCompanies.Contains(c.Id))
                .ToListAsync(ct);
                return companies.ToLookup(c => c.LegacyServerNumber);
            }).LoadAsync(server.Number);
        }
    }

    /// <summary>
    /// Snapshot returned by `GetRecentResourceUsage`; the lists start empty, so an unset history
    /// serializes as an empty list, not null.
    /// </summary>
    public class RecentResourceUsage
    {
        /// <summary>
        /// The lowercase name is the property name as written, and the schema field is derived from
        /// it.
        /// </summary>
        public bool isRunning { get; set; }
        public List<ResourceUsage> WorkingSet { get; set; } = new List<ResourceUsage>();
        public List<ResourceUsage> Memory { get; set; } = new List<ResourceUsage>();
        public List<ResourceUsage> CpuPercent { get; set; } = new List<ResourceUsage>();
    }

    /// <summary>
    /// Result of `GetServerFileErrors`: configured file names not found in the server directory,
    /// plus the updates found there.
    /// </summary>
    public class ServerFileErrors
    {
        public List<string> MissingFiles { get; set; } = new List<string>();
        public List<LegacyServerFile> AvailableUpdates { get; set; } = new List<LegacyServerFile>();
    }
}
