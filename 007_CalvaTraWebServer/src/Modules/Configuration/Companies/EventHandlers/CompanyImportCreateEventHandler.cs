/*
 * Relays each CompanyImportCreateEvent from the event bus to GraphQL subscribers by publishing its
 * Status, unchanged, on the CompanyImportCreateStatuses topic.
 */
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using HotChocolate.Subscriptions;
using libc.eventbus.Types;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.EventHandlers
{
    /// <summary>
    /// Forwards each status of a bulk import to the subscribers of companyImportCreateStatuses.
    /// </summary>
    public class CompanyImportCreateEventHandler : IEventHandler<CompanyImportCreateEvent>
    {
        private readonly ITopicEventSender eventSender;

        public CompanyImportCreateEventHandler(ITopicEventSender eventSender)
        {
            this.eventSender = eventSender;
        }

        public async Task Handle(CompanyImportCreateEvent ev)
        {
            // The topic is the member name taken with nameof, so the subscription must listen on
            // exactly that string; renaming the member renames the topic.
            await eventSender.SendAsync(nameof(CompaniesSubscriptions.CompanyImportCreateStatuses), ev.Status);
        }
    }
}
