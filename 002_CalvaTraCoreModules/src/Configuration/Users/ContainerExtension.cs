/*
 * Registers the user-management services with the dependency-injection container through one
 * extension method on IServiceCollection. Repositories, the import service and the authorization
 * services are created fresh on each resolution. The policies cache is one instance for the
 * container's lifetime. The policy, OpenID scope, OpenID application and theme services share one
 * instance per scope.
 */
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.Core.Modules.Configuration.Users.OpenIddict;
using CalvaTra.Core.Modules.Configuration.Users.OpenIddict.Scopes;
using CalvaTra.Core.Modules.Configuration.Users.Repositories;
using CalvaTra.Core.Modules.Configuration.Users.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Users;

internal static class ContainerExtension
{
    internal static void AddUserServices(this IServiceCollection services)
    {
        services.AddTransient<UserGroupsRepository>();
        services.AddTransient<LegacyUsersImportService>();
        services.AddTransient<SOLMERENUsersService>();
        services.AddSingleton<UserAuthorizationPoliciesCache>();
        services.AddTransient<UserAuthorizationService>();
        services.AddTransient<GroupAuthorizationService>();
        services.AddScoped<PoliciesService>();
        services.AddScoped<OpenIdScopeService>();
        services.AddScoped<OpenIdApplicationService>();
        services.AddScoped<UserThemeConfigurationService>();
    }
}
