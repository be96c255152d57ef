/*
 * Grants a permission only when the session has a user and ASP.NET Core authorization succeeds for
 * that user and permission; with no user the result is false without checking.
 */
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Session;
using Microsoft.AspNetCore.Authorization;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services
{
    public class ValidatorAuthorizationService : IValidatorAuthorizationService
    {
        private readonly IABCSession session;
        private readonly IAuthorizationService authorizationService;

        public ValidatorAuthorizationService(IABCSession session, IAuthorizationService authorizationService)
        {
            this.session = session;
            this.authorizationService = authorizationService;
        }

        public async Task<bool> IsAuthorized(string permission)
        {
            var flag = session.User != null;
            // No resource is passed, so policies judge the permission on the user alone.
            if (flag) flag = (await authorizationService.AuthorizeAsync(session.User, null, permission)).Succeeded;
            return flag;
        }
    }
}
