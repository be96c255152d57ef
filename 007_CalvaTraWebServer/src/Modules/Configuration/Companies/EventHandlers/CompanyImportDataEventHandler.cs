/*
 * Relays each CompanyImportDataEvent from the event bus to GraphQL subscribers by publishing its
 * Status, as it is, on the CompanyImportDataStatuses topic.
 */
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using HotChocolate.Subscriptions;
using libc.eventbus.Types;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.EventHandlers
{
    /// <summary>
    /// Forwards each status of a bulk import to the subscribers of companyImportDataStatuses.
    /// </summary>
    public class CompanyImportDataEventHandler : IEventHandler<CompanyImportDataEvent>
    {
        private readonly ITopicEventSender eventSender;

        public CompanyImportDataEventHandler(ITopicEventSender eventSender)
        {
            this.eventSender = eventSender;
        }

        public async Task Handle(CompanyImportDataEvent ev)
        {
            // The topic string comes from nameof on the subscription member, so sender and
            // subscriber agree on it as long as both use that member.
            await eventSender.SendAsync(nameof(CompaniesSubscriptions.CompanyImportDataStatuses), ev.Status);
        }
    }
}
