using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.WebServer.Lib.GraphQL;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Identity;
using Result = CalvaTra.WebServer.Lib.GraphQL.Result;

namespace CalvaTra.WebServer.Modules.Configuration.Identity
{
    /// <summary>
    /// Carries no Authorize attribute, so sign-out is callable without an authorization policy.
    /// </summary>
    [ExtendObjectType("Mutation")]
    public class LogoutMutations
    {
        // Signs user out.
        public async Task<Result> LogoutAsync([Service] SignInManager<User> signInManager)
        {
            // This signout call will remove the auth cookie and generate a new security token (disabling JWT)
            await signInManager.SignOutAsync();
            // Always reports success; SignOutAsync gives no outcome to check.
            return Result.Ok();
        }
    }
}
