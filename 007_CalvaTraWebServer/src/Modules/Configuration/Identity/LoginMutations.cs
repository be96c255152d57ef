using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.WebServer.Lib.GraphQL;
using CalvaTra.WebServer.Modules.Users.Authentication;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Result = CalvaTra.WebServer.Lib.GraphQL.Result;

namespace CalvaTra.WebServer.Modules.Configuration.Identity
{
    /// <summary>
    /// Password login as a Mutation extension; open to anonymous callers via the AllowAnonymous
    /// policy.
    /// </summary>
    [ExtendObjectType("Mutation")]
    // GraphQL login Mutations
    public class LoginMutations
    {
        // Mutation for using password login against the Identity System
        [Authorize(Policy = CorePolicies.AllowAnonymous)]
        public async Task<SigninResult> Signin(
            [Service] JwtService jwtService,
            [Service] SignInManager<User> signInManager,
            [Service] ILogger<LoginMutations> logger,
            string username,
            string password,
            bool rememberMe = false)
        {
            // Check if login is a success
            var result = await signInManager.PasswordSignInAsync(username, password, rememberMe, true);

            // Only a successful password check issues a JWT; every other branch returns an empty
            // Jwt.
            if (result.Succeeded)
            {
                logger.LogInformation($"User: {username} successfully signed in.");

                // Issue a JWT for this username
                var jwt = await jwtService.IssueAsync(username);

                // Return Success
                return SuccessfulSignin(jwt);
            }
            else if (result.RequiresTwoFactor)
            {
                // Two factor is not yet supported on this request.
                logger.LogInformation($"User: {username} requires 2FA but tried to log in via GraphQL mutation PasswordSignInAsync.");
                // Two-factor accounts cannot get a token here even with a correct password.
                return FailedSignin("This account requires 2FA which is not supported by this mutation.");
            }
            else if (result.IsLockedOut)
            {
                // Let know the account is locked.
                logger.LogInformation($"User: {username} has attempted to log in to a locked out account.");
                // The last argument of PasswordSignInAsync enables lockout, so repeated failures
                // can lead to this branch.
                return FailedSignin("Account is locked out.");
            }
            else
            {
                // Username or password was wrong, let know they are invalid.
                logger.LogInformation($"User: {username} login failed.");
                // Wrong username and wrong password give the same message, so the response does
                // not reveal which accounts exist.
                return FailedSignin("Invalid username or password.");
            }
        }

        // Create result if successful
        private SigninResult SuccessfulSignin(string jwt, string message = "") => new SigninResult(success: true, jwt: jwt, message: message);

        // Create result if failed
        private SigninResult FailedSignin(string message) => new SigninResult(success: false, jwt: "", message: message);
    }

    // Results of mutation
    public class SigninResult
    {
        /// <summary>
        /// Defaults describe a failed result with no token, so a bare new SigninResult() never
        /// reports success.
        /// </summary>
        public SigninResult(bool success = false, string jwt = "", string message = "")
        {
            Jwt = jwt;
            Message = message;
            Success = success;
        }

        // Jwt if the mutation succeeded.
        public string Jwt { get; set; }
        // Text message for the UI
        public string Message { get; set; }
        // If its successful or not
        public bool Success { get; set; }
    }
}
