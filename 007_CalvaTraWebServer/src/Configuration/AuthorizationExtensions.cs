/*
 * Sets up the web server's authorization. A few fixed policies are registered by name, any other
 * policy name is turned into a company policy requirement, and one handler decides every such
 * requirement. The handler merges the principal's claims with those stored for the user and picks
 * the company from the resource being checked or else from the session. It grants system admin
 * from a boolean claim, company admin from a claim or a cached policy, associate and reports
 * rights on top of company admin, and any other name from the per-user policy cache.
 */
using System.Security.Claims;
using CalvaTra.Authorization.Contexts;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.Core.Modules.Reports.Services;
using CalvaTra.WebServer.Lib.GraphQL;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Options;
using User = CalvaTra.Core.Configuration.Database.ApplicationModels.User;

namespace CalvaTra.WebServer.Configuration
{
    public static class AuthorizationExtensions
    {
        /// <summary>
        /// Null when there is no current HTTP context, as outside a request.
        /// </summary>
        public static ClaimsPrincipal GetUser(this IHttpContextAccessor accessor) => accessor.HttpContext?.User;

        /// <summary>
        /// Passes a GlobalZeroContext as the resource, so the handler works with no company and
        /// only the system-admin claim can grant this.
        /// </summary>
        public static async Task<bool> IsSystemAdminAsync(this IAuthorizationService authorizationService, ClaimsPrincipal user)
        {
            return (await authorizationService.AuthorizeAsync(user, new GlobalZeroContext(), Policies.SystemAdmin)).Succeeded;
        }

        /// <summary>
        /// The web server's own policies. Any other policy name is a policy granted to users per
        /// company (see CompanyPolicyProvider).
        /// </summary>
        public static void AddCorePolicies(this AuthorizationOptions options)
        {
            // The assertion returns true for every user, including unauthenticated ones.
            options.AddPolicy(CorePolicies.AllowAnonymous, p => p.RequireAssertion(_ => true));
            foreach (var name in new[] { Policies.SystemAdmin, Policies.CompanyAdmin, CompanyPolicyRequirement.CompanyAssociate, CompanyPolicyRequirement.Reports })
            {
                // C# foreach gives each pass its own name variable, so each lambda keeps its own
                // policy name.
                options.AddPolicy(name, p => p.AddRequirements(new CompanyPolicyRequirement(name)));
            }
        }
    }

    /// <summary>
    /// A policy a user holds for a company: the system administrator holds every one, a company's
    /// administrator every one of that company.
    /// </summary>
    public class CompanyPolicyRequirement : IAuthorizationRequirement
    {
        public const string CompanyAssociate = "CompanyAssociate";
        public const string Reports = "Reports";

        public CompanyPolicyRequirement(string policyId)
        {
            PolicyId = policyId;
        }

        public string PolicyId { get; }
    }

    /// <summary>
    /// Resolves a policy name that is not registered to the company policy of that name, such as
    /// "Sales.Dispatcher.View" or "Plaid.Configuration".
    /// </summary>
    public class CompanyPolicyProvider : DefaultAuthorizationPolicyProvider
    {
        public CompanyPolicyProvider(IOptions<AuthorizationOptions> options) : base(options)
        {
        }

        public override async Task<AuthorizationPolicy> GetPolicyAsync(string policyName)
        {
            // The base provider returns null for a name it does not know; only then is a
            // one-requirement policy built, so any policy string becomes a company policy rather
            // than an error.
            return await base.GetPolicyAsync(policyName)
                ?? new AuthorizationPolicyBuilder().AddRequirements(new CompanyPolicyRequirement(policyName)).Build();
        }
    }

    /// <summary>
    /// Decides a company policy for the company of the check's resource, or else the session's.
    /// </summary>
    public class CompanyPolicyHandler : AuthorizationHandler<CompanyPolicyRequirement>
    {
        /// <summary>
        /// Supplies the company when the resource being checked names none.
        /// </summary>
        private readonly IABCSession session;
        private readonly UserManager<User> userManager;
        private readonly UserAuthorizationPoliciesCache policiesCache;
        private readonly ReportAuthorizationService reportAuthorizationService;

        public CompanyPolicyHandler(IABCSession session, UserManager<User> userManager, UserAuthorizationPoliciesCache policiesCache,
            ReportAuthorizationService reportAuthorizationService)
        {
            this.session = session;
            this.userManager = userManager;
            this.policiesCache = policiesCache;
            this.reportAuthorizationService = reportAuthorizationService;
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, CompanyPolicyRequirement requirement)
        {
            var user = context.User;
            // Returning without Succeed leaves the requirement unmet, so unauthenticated users are
            // never granted.
            if (user?.Identity?.IsAuthenticated != true)
            {
                return;
            }

            // stored is null when the principal has no matching user record; then only the
            // principal's own claims count and cached policies are skipped.
            var stored = await userManager.GetUserAsync(user);
            // Merging means a claim stored for the user counts even when it is not in the sign-in
            // principal.
            var claims = user.Claims.Concat(stored == null ? Enumerable.Empty<Claim>() : await userManager.GetClaimsAsync(stored)).ToList();
            // The claim must parse as the boolean true; values such as "1" or "yes" fail TryParse
            // and grant nothing.
            var systemAdmin = claims.Any(c => c.Type == Policies.SystemAdmin && bool.TryParse(c.Value, out var admin) && admin);
            // GlobalZeroContext forces no company; any other resource, a null one included, falls
            // to the discard arm and uses the session's company.
            var companyId = context.Resource switch
            {
                AuthorizedCompanyContext company => company.CompanyId,
                AuthorizedReportContext report => report.CompanyId,
                GlobalZeroContext => null,
                _ => session.CompanyId
            };
            // With no stored user or no company id, the cache is never asked and no cached policy
            // counts.
            bool HasPolicy(string policyId) => stored != null && companyId != null && policiesCache.UserHasPolicy(stored.Id, companyId, policyId);
            // A system admin is company admin of every company; otherwise a CompanyAdmin claim
            // whose value equals this company id, or the cached CompanyAdmin policy, is required.
            var companyAdmin = systemAdmin || (companyId != null && claims.Any(c => c.Type == Policies.CompanyAdmin && c.Value == companyId))
                || HasPolicy(Policies.CompanyAdmin);

            // Example: a user with claim Associate = "C1" checked for CompanyAssociate in company
            // C1 is granted. Reports without a report resource passes only company admins; with
            // one, the report context's own report id, user name and company are checked.
            var granted = requirement.PolicyId switch
            {
                Policies.SystemAdmin => systemAdmin,
                Policies.CompanyAdmin => companyAdmin,
                CompanyPolicyRequirement.CompanyAssociate => companyAdmin
                    || (companyId != null && claims.Any(c => c.Type == "Associate" && c.Value == companyId))
                    || HasPolicy(CompanyPolicyRequirement.CompanyAssociate),
                CompanyPolicyRequirement.Reports => companyAdmin
                    || (context.Resource is AuthorizedReportContext report
                        && await reportAuthorizationService.IsAuthorizedAsync(report.ReportId, report.UserName, report.CompanyId)),
                _ => companyAdmin || HasPolicy(requirement.PolicyId)
            };
            if (granted)
            {
                // Only success is recorded; a false result calls no Fail, so another handler of
                // the same requirement can still grant it.
                context.Succeed(requirement);
            }
        }
    }
}
