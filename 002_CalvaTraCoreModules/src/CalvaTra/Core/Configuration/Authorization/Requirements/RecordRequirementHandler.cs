using CalvaTra.Core.Configuration.Session;
using Microsoft.AspNetCore.Authorization;

namespace CalvaTra.Core.Configuration.Authorization.Requirements
{
    /// <summary>
    /// Grants a record requirement for the session's company to a system administrator, to the
    /// company's administrator and to a user holding the record's claim for that company.
    /// </summary>
    public class RecordRequirementHandler : AuthorizationHandler<RecordRequirement>
    {
        private readonly IABCSession session;

        public RecordRequirementHandler(IABCSession session)
        {
            this.session = session;
        }

        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, RecordRequirement requirement)
        {
            var user = context.User;
            var companyId = session.CompanyId;
            if (user.HasClaim(c => c.Type == "SystemAdmin")
                || (companyId != null && (user.HasClaim("CompanyAdmin", companyId)
                    || user.HasClaim(requirement.ClaimType, requirement.ClaimValue(companyId)))))
            {
                context.Succeed(requirement);
            }
            return Task.CompletedTask;
        }
    }
}
