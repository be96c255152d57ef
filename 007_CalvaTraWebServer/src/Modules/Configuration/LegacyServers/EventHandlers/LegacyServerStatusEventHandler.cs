/*
 * Forwards each `LegacyServerStatusEvent` from the event bus to the GraphQL subscription topic
 * "GetLegacyServersStatus", sending the event object unchanged to subscribers.
 */
using CalvaTra.Core.Modules.Configuration.LegacyServers.Events;
using HotChocolate.Subscriptions;
using libc.eventbus.Types;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Configuration.LegacyServers.EventHandlers
{
    public class LegacyServerStatusEventHandler : IEventHandler<LegacyServerStatusEvent>
    {
        private readonly ITopicEventSender eventSender;

        public async Task Handle(LegacyServerStatusEvent ev)
        {
            // The topic string must match the one the subscription listens on, or subscribers
            // receive nothing.
            await eventSender.SendAsync(
              "GetLegacyServersStatus",
              ev);
        }

        public LegacyServerStatusEventHandler(ITopicEventSender eventSender)
        {
            this.eventSender = eventSender;
        }
    }
}
