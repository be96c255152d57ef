/*
 * Registers the job validation service, the job repository and the job service with the dependency
 * injection container, each as scoped, so one instance is shared within a scope.
 */
using CalvaTra.API.Modules.Jobs.Repositories;
using CalvaTra.API.Modules.Jobs.Services;
using CalvaTra.Core.Modules.Jobs.Repositories;
using CalvaTra.Core.Modules.Jobs.Services;
using CalvaTra.Core.Modules.Jobs.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Jobs;

internal static class ContainerExtension
{
    internal static void AddJobServices(this IServiceCollection services)
    {
        services.AddScoped<JobValidationService>();
        services.AddScoped<IJobsRepository, JobsRepository>();
        services.AddScoped<IJobsService, JobsService>();
    }
}
