/*
 * Relays each CompanyImportMigrateEvent from the event bus to GraphQL subscribers by publishing
 * its Status, unchanged, on the CompanyImportMigrateStatuses topic.
 */
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using HotChocolate.Subscriptions;
using libc.eventbus.Types;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.EventHandlers
{
    /// <summary>
    /// Forwards each status of a bulk import to the subscribers of companyImportMigrateStatuses.
    /// </summary>
    public class CompanyImportMigrateEventHandler : IEventHandler<CompanyImportMigrateEvent>
    {
        private readonly ITopicEventSender eventSender;

        public CompanyImportMigrateEventHandler(ITopicEventSender eventSender)
        {
            this.eventSender = eventSender;
        }

        public async Task Handle(CompanyImportMigrateEvent ev)
        {
            // nameof yields the topic string from the subscription member, so the subscription has
            // to listen on that same name for these statuses to arrive.
            await eventSender.SendAsync(nameof(CompaniesSubscriptions.CompanyImportMigrateStatuses), ev.Status);
        }
    }
}
