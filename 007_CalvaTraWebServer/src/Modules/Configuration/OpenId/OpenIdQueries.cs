/*
 * Adds GraphQL queries, each behind the CompanyAdmin policy, that list one company's OpenIddict
 * applications, fetch a single application by id, and list every stored scope. Each resolver
 * creates its own DbContext from the injected factory.
 */
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId
{
    [ExtendObjectType("Query")]
    public class OpenIdQueries
    {
        [Authorize(Policy = "CompanyAdmin")]
        public IQueryable<OpenIddictEntityFrameworkCoreApplication?> OpenIdApplications(
            [Service] IDbContextFactory<ApplicationDbContext> factory,
            string companyId)
        {
            // Filtering runs in memory: all applications are loaded and each Properties JSON is
            // parsed for a company object whose id string equals companyId. For example,
            // {"company":{"id":"c1"}} matches companyId c1, while an application with null
            // properties or no company key is excluded.
            return factory.CreateDbContext()
                .Applications
                .AsEnumerable()
                .Where(
                    a =>
                    {
                        if (a.Properties != null && JsonDocument.Parse(a.Properties)
                                .RootElement.TryGetProperty("company", out JsonElement company))
                        {
                            return company
                                .GetProperty("id")
                                .GetString() == companyId;
                        }

                        return false;
                    }
                ).AsQueryable();
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async
            Task<OpenIddictEntityFrameworkCoreApplication?>
            OpenIdApplication(
                [Service] IDbContextFactory<ApplicationDbContext> factory,
                string id)
        {
            // Returns null when no application has that id.
            OpenIddictEntityFrameworkCoreApplication? app = await factory
                .CreateDbContext().Applications
                .FirstOrDefaultAsync(a => a.Id == id);

            return app;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public IQueryable<OpenIddictEntityFrameworkCoreScope> OpenIdApplicationScopes(
            [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // The Scopes set is returned unfiltered, so every scope is listed regardless of
            // company.
            return factory.CreateDbContext().Scopes;
        }
    }
}
