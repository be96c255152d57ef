/*
 * Registers both dashboard services as scoped, so each DI scope gets one DashboardService with its
 * DefaultDashboardUserGroupService injected.
 */
using CalvaTra.Core.Modules.Configuration.Dashboards.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Configuration.Dashboards
{
    internal static class ContainerExtension
    {
        internal static void AddDashboardServices(this IServiceCollection services)
        {
            services.AddScoped<DashboardService>();
            services.AddScoped<DefaultDashboardUserGroupService>();
        }
    }
}
