// Stand-in for HotChocolate.AspNetCore.Authorization (the HotChocolate 13 namespace; no version for
// HotChocolate 15 is served): the attribute applies HotChocolate 15's authorize directive, and the
// handler evaluates the named ASP.NET Core policy for the request's user.
using System.Security.Claims;
using HotChocolate.Authorization;
using HotChocolate.Execution.Configuration;
using HotChocolate.Resolvers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace HotChocolate.AspNetCore.Authorization
{
    public class AuthorizeAttribute : HotChocolate.Authorization.AuthorizeAttribute
    {
        public AuthorizeAttribute()
        {
        }

        public AuthorizeAttribute(string policy) : base(policy)
        {
        }
    }

    /// <summary>
    /// A directive without policy or roles needs a signed-in user; roles need one of them; a policy
    /// is evaluated by the ASP.NET Core authorization service.
    /// </summary>
    internal sealed class AspNetCorePolicyAuthorizationHandler : HotChocolate.Authorization.IAuthorizationHandler
    {
        public ValueTask<AuthorizeResult> AuthorizeAsync(IMiddlewareContext context, AuthorizeDirective directive, CancellationToken cancellationToken = default)
        {
            return AuthorizeAsync(context.Services, context.ContextData, directive);
        }

        public async ValueTask<AuthorizeResult> AuthorizeAsync(AuthorizationContext context, IReadOnlyList<AuthorizeDirective> directives, CancellationToken cancellationToken = default)
        {
            foreach (var directive in directives)
            {
                var result = await AuthorizeAsync(context.Services, context.ContextData, directive);
                if (result != AuthorizeResult.Allowed)
                {
                    return result;
                }
            }
            return AuthorizeResult.Allowed;
        }

        private static async ValueTask<AuthorizeResult> AuthorizeAsync(IServiceProvider services, IDictionary<string, object> contextData, AuthorizeDirective directive)
        {
            if (!contextData.TryGetValue(nameof(ClaimsPrincipal), out var value) || value is not ClaimsPrincipal user
                || user.Identities.All(i => !i.IsAuthenticated))
            {
                return AuthorizeResult.NotAuthenticated;
            }

            if (directive.Roles is { Count: > 0 } roles && !roles.Any(user.IsInRole))
            {
                return AuthorizeResult.NotAllowed;
            }

            if (string.IsNullOrEmpty(directive.Policy))
            {
                return AuthorizeResult.Allowed;
            }

            var authorizationService = services.GetRequiredService<IAuthorizationService>();
            try
            {
                var result = await authorizationService.AuthorizeAsync(user, directive.Policy);
                return result.Succeeded ? AuthorizeResult.Allowed : AuthorizeResult.NotAllowed;
            }
            catch (InvalidOperationException)
            {
                return AuthorizeResult.PolicyNotFound;
            }
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    using HotChocolate.AspNetCore.Authorization;

    public static class HotChocolateAspNetCoreAuthorizationRequestExecutorBuilderExtensions
    {
        public static IRequestExecutorBuilder AddAuthorization(this IRequestExecutorBuilder builder)
        {
            return builder.AddAuthorizationHandler<AspNetCorePolicyAuthorizationHandler>();
        }
    }
}
