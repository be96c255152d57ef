/*
 * Declares the Plaid integration together with its own "financial" feature, rather than reusing a
 * feature declared on an interface. It implements both the app's and the hosting framework's
 * hosted-service interfaces, but starting and stopping finish at once with no background work; the
 * Plaid calls happen in the GraphQL resolvers.
 */
using CalvaTra.API;
using CalvaTra.Integrations.Hosted.Plaid.Services;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.Integrations.Hosted.Plaid
{
    public class PlaidService : CalvaTra.API.IHostedService, Microsoft.Extensions.Hosting.IHostedService
    {
        public static IFeatureDescriptor FeatureDescriptor => new FeatureDescriptor(
            "financial",
            "Financial",
            "Connect to your financial institution.",
            "the label",
            false
        );

        /// <summary>
        /// The startup action adds PlaidClientFactory as a transient service, which the GraphQL
        /// resolvers receive through [Service] parameters.
        /// </summary>
        public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
                "plaid",
                "Plaid",
                "Gain access to your bank accounts through Plaid.",
                "/images/integrations/plaid.png",
                typeof(PlaidConfig),
                typeof(PlaidService),
                a => a.AddTransient<PlaidClientFactory>()
            );

        /// <inheritdoc/>
        public Task StartAsync(CancellationToken cancellationToken)
        {
            // Nothing to start; the returned task is already complete.
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }
}
