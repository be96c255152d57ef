/*
 * Registers a new Identity user from username, password and email, and can sign the user in right
 * away when the login flag is set. UserManager creates the account; on success an optional
 * password sign-in through SignInManager decides whether JwtService issues a token, and on failure
 * the Identity error descriptions are logged and returned. Callers learn the outcome only from the
 * RegisterResult fields, since neither path throws for a rejected registration.
 */
using System.Linq;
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
    [ExtendObjectType("Mutation")]
    // Registration Mutation Group
    public class RegisterMutations
    {
        // Register mutation
        [Authorize(Policy = CorePolicies.AllowAnonymous)]
        public async Task<RegisterResult> RegisterAsync(
            string username,
            string password,
            string email,
            [Service] JwtService jwtService,
            [Service] UserManager<User> userManager,
            [Service] SignInManager<User> signInManager,
            [Service] ILogger<RegisterMutations> logger,
            bool login = false)
        {
            var user = new User {
                UserName = username,
                Email = email
            };

            var result = await userManager.CreateAsync(user, password);
            // The descriptions are collected before branching, but only the failure path uses
            // them; a successful result keeps the empty Errors default.
            var errors = result.Errors
                .Select(e => e.Description)
                .ToArray();

            if (result.Succeeded)
            {
                logger.LogInformation($"User: {username} successfully registered.");
                var regResult = new RegisterResult()
                {
                    Success = true,
                    Message = $"You have successfully registered: {username}!",
                };

                if (login)
                {
                    // Attempt to log in.
                    var loginResult = await signInManager.PasswordSignInAsync(
                        username,
                        password,
                        false,
                        true
                    );
                    // A failed sign-in after successful registration is not reported: the result
                    // still says Success with an empty Jwt, so the client must sign in separately.
                    if (loginResult.Succeeded)
                    {
                        regResult.Jwt = await jwtService.IssueAsync(username);
                    }
                }

                return regResult;
            }

            // The error suffix appears only when Identity gave reasons; for two errors A and B the
            // log ends with " with errors: A;B!".
            logger.LogInformation($"User: {username} attempted registration, but failed{(errors.Length > 0 ? $" with errors: {string.Join(';', errors)}" : "")}!");
            return new RegisterResult
            {
                Message = $"Registration for user: {username} has failed!",
                Errors = errors
            };
        }
    }

    // Result of registration
    public class RegisterResult
    {
        public bool Success { get; set; }
        public string[] Errors { get; set; } = System.Array.Empty<string>();
        public string Jwt { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
    }
}
