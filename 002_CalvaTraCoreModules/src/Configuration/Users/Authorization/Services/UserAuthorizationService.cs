using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Session;
using Microsoft.AspNetCore.Identity;

namespace CalvaTra.Core.Modules.Configuration.Users.Authorization.Services
{
    /// <summary>
    /// Answers whether the session's user, or a given one, administers the system or a company.
    /// A system administrator has the claim SystemAdmin = true; a company administrator has the
    /// claim CompanyAdmin = company id, or the CompanyAdmin policy in that company directly or
    /// through a user group.
    /// </summary>
    public class UserAuthorizationService
    {
        private readonly IABCSession session;
        private readonly UserManager<User> userManager;
        private readonly UserAuthorizationPoliciesCache policiesCache;

        public UserAuthorizationService(IABCSession session, UserManager<User> userManager, UserAuthorizationPoliciesCache policiesCache)
        {
            this.session = session;
            this.userManager = userManager;
            this.policiesCache = policiesCache;
        }

        public async Task<bool> AuthorizedSystemAdminAsync(ClaimsPrincipal principal = null)
        {
            var claims = await GetClaimsAsync(principal ?? session.User);
            return claims.Any(IsSystemAdmin);
        }

        public async Task<bool> AuthorizedAdminAsync(string companyId)
        {
            var principal = session.User;
            var claims = await GetClaimsAsync(principal);
            if (claims.Any(IsSystemAdmin) || claims.Any(c => c.Type == "CompanyAdmin" && c.Value == companyId))
            {
                return true;
            }

            var userId = claims.Count == 0 ? null : userManager.GetUserId(principal);
            return userId != null && policiesCache.UserHasPolicy(userId, companyId, "CompanyAdmin");
        }

        private static bool IsSystemAdmin(Claim claim)
        {
            return claim.Type == "SystemAdmin" && bool.TryParse(claim.Value, out var isAdmin) && isAdmin;
        }

        /// <summary>
        /// The claims of the principal together with those stored for its user; none for an
        /// anonymous principal.
        /// </summary>
        private async Task<List<Claim>> GetClaimsAsync(ClaimsPrincipal principal)
        {
            if (principal?.Identity?.IsAuthenticated != true)
            {
                return new List<Claim>();
            }

            var claims = principal.Claims.ToList();
            var user = await userManager.GetUserAsync(principal);
            if (user != null)
            {
                claims.AddRange(await userManager.GetClaimsAsync(user));
            }

            return claims;
        }
    }
}
