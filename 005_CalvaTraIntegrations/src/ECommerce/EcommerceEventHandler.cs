/*
 * Reacts to legacy data change events. When a row in the item or item_posted table changes, it
 * enqueues one Hangfire background job per registered e-commerce service to push that item, by ID
 * and company, to the web store. Events for other tables are ignored, and errors raised while
 * enqueueing are logged rather than rethrown.
 */
using CalvaTra.API;
using CalvaTra.API.ECommerce;
using CalvaTra.Core.Configuration.Database.PostgresNotifications.Events;
using Hangfire;
using libc.eventbus.Types;
using Microsoft.Extensions.Logging;
using SolidMapper;
using System.Threading.Tasks;

namespace CalvaTra.Integrations.ECommerce
{
    public class EcommerceEventHandler : IEventHandler<LegacyDataChangeEvent>
    {
        private readonly ILogger<EcommerceEventHandler> logger;
        private readonly IEnumerable<IECommerceService> eCommerceServices;

        public EcommerceEventHandler(IEnumerable<IECommerceService> eCommerceServices, ILogger<EcommerceEventHandler> logger)
        {
            this.eCommerceServices = eCommerceServices;
            this.logger = logger;
        }

        public async Task Handle(LegacyDataChangeEvent ev)
        {
            try
            {
                switch (ev.Table)
                {
                    case "item":
                    case "item_posted":
                        foreach (var service in eCommerceServices)
                        {
                            // Hangfire records the call as a job and runs it later on a worker, so
                            // the push does not happen inside this handler.
                            BackgroundJob.Enqueue(() => service.PushItemUpdateToWebStore(ev.Id, ev.CompanyId));
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                logger.LogError("EcommerceEventHandler Error: {Message}", ex.Message);
            }

            // The handler does no asynchronous work of its own, because enqueueing returns
            // immediately.
            await Task.CompletedTask;
        }
    }
}
