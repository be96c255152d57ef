using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.SMS.Services;
using CalvaTra.Integrations.SMS.Twilio;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CalvaTra.Integrations
{
    /// <summary>
    /// Prepares the integrations when the program starts: the outside servers are reached at the
    /// addresses the settings give, and Twilio's webhooks reach the program's SMS subscription.
    /// </summary>
    internal class IntegrationsStartup : IHostedService
    {
        private readonly IConfiguration configuration;
        private readonly IServiceScopeFactory scopeFactory;

        public IntegrationsStartup(IConfiguration configuration, IServiceScopeFactory scopeFactory)
        {
            this.configuration = configuration;
            this.scopeFactory = scopeFactory;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            IntegrationServers.Configuration = configuration;

            // The SMS service hands its callbacks to the SMS integration when it is made; Twilio
            // keeps them for every company's webhooks.
            using var scope = scopeFactory.CreateScope();
            ActivatorUtilities.CreateInstance<SmsService>(scope.ServiceProvider, scope.ServiceProvider.GetRequiredService<TwilioService>());
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }
}
