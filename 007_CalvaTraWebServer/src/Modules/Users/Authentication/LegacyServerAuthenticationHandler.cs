using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Text.Encodings.Web;
using CalvaTra.Core.Configuration.Database;
using Microsoft.AspNetCore.Authentication;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using OpenIddict.Abstractions;

namespace CalvaTra.WebServer.Modules.Users.Authentication
{
    /// <summary>
    /// The "LegacyServer" scheme: a legacy server signs its requests with the credentials of its
    /// OpenID client (HTTP Basic, client id = server id, and the client secret), and names itself in
    /// the LegacyServerNumber header.
    /// </summary>
    public class LegacyServerAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "LegacyServer";

        private readonly IOpenIddictApplicationManager applicationManager;
        private readonly IDbContextFactory<ApplicationDbContext> factory;

        public LegacyServerAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder,
            IOpenIddictApplicationManager applicationManager, IDbContextFactory<ApplicationDbContext> factory)
            : base(options, logger, encoder)
        {
            this.applicationManager = applicationManager;
            this.factory = factory;
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // A request without a Basic header gives NoResult rather than Fail, so other schemes
            // may still authenticate it.
            if (!AuthenticationHeaderValue.TryParse(Request.Headers.Authorization, out var header)
                || !string.Equals(header.Scheme, "Basic", StringComparison.OrdinalIgnoreCase) || header.Parameter == null)
            {
                return AuthenticateResult.NoResult();
            }

            string[] credentials;
            try
            {
                // Only the first colon splits, so the secret may contain colons: "s1:a:b" gives
                // "s1" and "a:b". Text that is not Base64 throws FormatException.
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter)).Split(':', 2);
            }
            catch (FormatException)
            {
                return AuthenticateResult.Fail("The legacy server credentials are not readable.");
            }

            await using var context = await factory.CreateDbContextAsync();
            // credentials[0] always exists, because Split gives at least one element.
            var server = await context.LegacyServers.AsNoTracking().FirstOrDefaultAsync(s => s.Id == credentials[0]);
            // The OpenID client is found by the server's id, so a server with no client of that id
            // fails.
            var application = server == null ? null : await applicationManager.FindByClientIdAsync(server.Id);
            // The length check comes before credentials[1] is read. Credentials with no colon have
            // one element and fail here.
            if (application == null || credentials.Length != 2 || !await applicationManager.ValidateClientSecretAsync(application, credentials[1]))
            {
                return AuthenticateResult.Fail("Invalid legacy server credentials.");
            }

            // Compared as text. A missing header reads as an empty string and fails, and so does
            // "07" against number 7.
            if (Request.Headers["LegacyServerNumber"].ToString() != server.Number.ToString())
            {
                return AuthenticateResult.Fail("The LegacyServerNumber header does not name this legacy server.");
            }

            var identity = new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.Name, server.Name ?? server.Id),
                new Claim("LegacyServerId", server.Id),
                new Claim("LegacyServerNumber", server.Number.ToString())
            }, SchemeName);
            return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName));
        }
    }
}
