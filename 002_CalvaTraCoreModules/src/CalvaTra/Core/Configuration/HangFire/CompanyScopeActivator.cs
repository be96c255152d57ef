/*
 * Hangfire activator that, when a job method has a parameter named companyId, sets that argument
 * as the company of the job's dependency scope before the job runs.
 */
namespace CalvaTra.Core.Configuration.HangFire;

using CalvaTra.Core.Configuration.Session;
using Hangfire;
using Hangfire.AspNetCore;
using Microsoft.Extensions.DependencyInjection;

internal class CompanyScopeActivator : AspNetCoreJobActivator
{
    public CompanyScopeActivator(IServiceScopeFactory serviceScopeFactory)
        : base(serviceScopeFactory)
    {
    }

    public override JobActivatorScope BeginScope(JobActivatorContext context)
    {
        var scope = base.BeginScope(context);

        // Matched by parameter name; jobs without one, or with a null argument, run in an
        // unconfigured scope.
        var companyIdArgIndex = Array.FindIndex(context.BackgroundJob.Job.Method.GetParameters(), p => p.Name == "companyId");

        if (companyIdArgIndex >= 0)
        {
            var companyId = context.BackgroundJob.Job.Args[companyIdArgIndex]?.ToString();
            if (companyId != null)
                ((ScopeConfigurationService)scope.Resolve(typeof(ScopeConfigurationService))).Configure(companyId);
        }

        return scope;
    }
}
