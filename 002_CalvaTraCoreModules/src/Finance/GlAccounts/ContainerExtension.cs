/*
 * Registers the GL account repository by its concrete type and the service behind
 * IGlAccountService, both scoped so that each DI scope shares one instance.
 */
namespace CalvaTra.Core.Modules.Finance.GlAccounts;

using CalvaTra.Core.Modules.Finance.GlAccounts.Repositories;
using CalvaTra.Core.Modules.Finance.GlAccounts.Services;
using Microsoft.Extensions.DependencyInjection;

internal static class ContainerExtension
{
    internal static void AddGlAccountsServices(this IServiceCollection services)
    {
        services.AddScoped<GlAccountRepository>();
        services.AddScoped<IGlAccountService, GlAccountService>();
    }
}
