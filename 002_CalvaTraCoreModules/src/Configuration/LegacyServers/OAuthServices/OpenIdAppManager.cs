/*
 * Keeps one OpenIddict client application per legacy server, using the server id as the client id.
 * Creation, update and the sync in EnsureApps all build a fresh descriptor through
 * CreateAppDescriptor, which issues a new random secret and collects redirect URIs from the public
 * URLs of companies assigned to that server's number. A company change is routed to the server
 * found by the company's legacy server number. EnsureApps only creates missing clients and never
 * updates or removes existing ones. Each operation opens its own short-lived database context from
 * the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Services;
using Microsoft.EntityFrameworkCore;
using OpenIddict.Abstractions;
using OpenIddict.EntityFrameworkCore.Models;
using static OpenIddict.Abstractions.OpenIddictConstants;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.OAuthServices
{
    public class OpenIdAppManager
    {
        private readonly IOpenIddictApplicationManager applicationManager;
        private readonly ServerManagerService serverManagerService;
        private readonly IDbContextFactory<ApplicationDbContext> appDbContextFactory;

        public OpenIdAppManager(IOpenIddictApplicationManager applicationManager, ServerManagerService serverManagerService, IDbContextFactory<ApplicationDbContext> appDbContextFactory)
        {
            this.applicationManager = applicationManager;
            this.serverManagerService = serverManagerService;
            this.appDbContextFactory = appDbContextFactory;
        }

        /// <summary>
        /// Updates OpenId client for legacy server linked to company.
        /// </summary>
        public async Task UpdateCompany(Company company, CancellationToken ctx = default)
        {
            // A fresh context from the factory, disposed when the method returns.
            await using var appDbContext = await appDbContextFactory.CreateDbContextAsync(ctx);
            // If no server has the company's number, no client is touched and the method does
            // nothing.
            var server = await appDbContext.LegacyServers.FirstOrDefaultAsync(s => s.Number == company.LegacyServerNumber, ctx);

            if (server != null)
            {
                await UpdateLegacyServer(server, ctx);
            }
        }

        /// <summary>
        /// Updates OpenId client for legacy server.
        /// </summary>
        public async Task UpdateLegacyServer(LegacyServer legacyServer, CancellationToken ctx = default)
        {
            // The client id equals the legacy server id, so this finds the client created earlier
            // for this server.
            var app = await applicationManager.FindByClientIdAsync(legacyServer.Id, ctx);
            await using var appDbContext = await appDbContextFactory.CreateDbContextAsync(ctx);

            // The descriptor always carries a newly generated secret and freshly queried redirect
            // URIs, so every update also rotates the client's secret.
            var desc = await CreateAppDescriptor(legacyServer, appDbContext, ctx);
            if (app == null)
            {
                await applicationManager.CreateAsync(desc, ctx);
            }
            else
            {
                await applicationManager.UpdateAsync(app, desc, ctx);
            }
        }

        /// <summary>
        /// Deletes OpenId client for legacy server.
        /// </summary>
        public async Task DeleteLegacyServer(LegacyServer legacyServer, CancellationToken ctx = default)
        {
            // A server without a client has nothing to delete, so the call is a no-op.
            var app = await applicationManager.FindByClientIdAsync(legacyServer.Id, ctx);
            if (app == null)
            {
                return;
            }
            await applicationManager.DeleteAsync(app, ctx);
        }

        public async Task EnsureApps(CancellationToken ctx)
        {
            var applications = new List<string>();
            // The loop casts each element to the Entity Framework Core application type; clients
            // without a client id are skipped.
            await foreach (OpenIddictEntityFrameworkCoreApplication application in applicationManager.ListAsync(cancellationToken: ctx))
            {
                if (application.ClientId != null)
                {
                    applications.Add(application.ClientId);
                }
            }

            // One context is shared by every descriptor built in the loop below.
            await using var dbContext = await appDbContextFactory.CreateDbContextAsync(ctx);
            // add missing applications
            foreach (var server in await serverManagerService.GetAllAsync())
            {
                // Only servers with no client of the same id get one; existing clients keep their
                // secret and redirect URIs even if company URLs changed.
                if (!applications.Contains(server.Id))
                {
                    var desc = await CreateAppDescriptor(server, dbContext, ctx);
                    await applicationManager.CreateAsync(desc, ctx);
                }
            }
        }

        private async Task<OpenIddictApplicationDescriptor> CreateAppDescriptor(LegacyServer legacyServer, ApplicationDbContext dbContext, CancellationToken ctx = default)
        {
            // The plain secret is set both as ClientSecret and, serialized to a JSON string, in
            // Properties under the name ClientSecret, keeping a readable copy alongside
            // ClientSecret itself.
            var secret = GenerateClientSecret();
            // Allows the authorization, token and end-session endpoints with authorization-code
            // and refresh-token grants, requires PKCE, skips consent, and as a confidential client
            // must present its secret.
            var appDescriptor = new OpenIddictApplicationDescriptor
            {
                ClientId = legacyServer.Id,
                DisplayName = legacyServer.Name,
                ClientSecret = secret,
                Permissions = {
                    Permissions.Endpoints.Authorization,
                    Permissions.Endpoints.Token,
                    Permissions.Endpoints.EndSession,

                    Permissions.GrantTypes.AuthorizationCode,
                    Permissions.GrantTypes.RefreshToken,

                    Permissions.ResponseTypes.Code,
                },
                Requirements = {
                    Requirements.Features.ProofKeyForCodeExchange
                },
                ConsentType = OpenIddictConstants.ConsentTypes.Implicit,
                ClientType = OpenIddictConstants.ClientTypes.Confidential,
                Properties =
                {
                    [nameof(OpenIddictApplicationDescriptor.ClientSecret)] = JsonSerializer.SerializeToElement(secret),
                }
            };

            // add company public urls to app redirect uris
            await dbContext.Companies
                .AsNoTracking()
                .Where(c => c.LegacyServerNumber == legacyServer.Number && c.PublicUrl != null && c.PublicUrl != "")
                .Select(c => new { c.PublicUrl })
                .ForEachAsync(c => appDescriptor.RedirectUris.Add(new($"{c.PublicUrl}/connect/login/callback")), ctx);

            // Each company with a non-empty PublicUrl P contributes the redirect URI
            // P/connect/login/callback; a server with no such companies gets an empty redirect
            // list.
            return appDescriptor;
        }

        private string GenerateClientSecret()
        {
            // 64 characters, each drawn from the cryptographic generator in codes 32 to 126 (the
            // upper bound 127 is exclusive), so printable ASCII including space.
            return new string(Enumerable.Range(0, 64).Select(_ => (char)RandomNumberGenerator.GetInt32(32, 127)).ToArray());
        }
    }
}
