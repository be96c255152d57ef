/*
 * Turns company add, restore and duplication events into status messages and publishes each on its
 * own topic, named with nameof after a CompaniesSubscriptions member. Add and restore messages go
 * out wrapped in one-element lists, while a duplication message is sent on its own.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Configuration.Backups.Events;
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.WebServer.Modules.Configuration.Companies.Models;
using HotChocolate.Subscriptions;
using libc.eventbus.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.EventHandlers
{
    /// <summary>
    /// Forwards the progress events of adding, restoring and duplicating a company from the event
    /// bus to the GraphQL subscriptions of the same name (CompaniesSubscriptions).
    /// </summary>
    public class CompanyStatusEventHandler : IEventHandler<CompanyAddEvent>, IEventHandler<CompanyRestoreEvent>, IEventHandler<CompanyDuplicationEvent>
    {
        private readonly ITopicEventSender eventSender;

        public CompanyStatusEventHandler(ITopicEventSender eventSender)
        {
            this.eventSender = eventSender;
        }

        public async Task Handle(CompanyAddEvent ev)
        {
            await eventSender.SendAsync(
                nameof(CompaniesSubscriptions.CompanyAddStatuses),
                new List<CompanyAddStatusMessage> { new CompanyAddStatusMessage(ev.CompanyId, ev.Status, ev.Log) });
        }

        public async Task Handle(CompanyRestoreEvent ev)
        {
            // The status is mapped by name: ev.Status.ToString() must match a CompanyEventStatus
            // member, or Enum.Parse throws and nothing is published.
            await eventSender.SendAsync(
                nameof(CompaniesSubscriptions.CompanyRestoreStatuses),
                new List<CompanyRestoreStatusMessage> { new CompanyRestoreStatusMessage(ev.CompanyId, Enum.Parse<CompanyEventStatus>(ev.Status.ToString()), ev.Log) });
        }

        public async Task Handle(CompanyDuplicationEvent ev)
        {
            // The company id is turned into a string here, and because the message is not wrapped
            // in a list, this topic's subscribers receive a single message per event.
            await eventSender.SendAsync(
                nameof(CompaniesSubscriptions.CompanyDuplicateStatus),
                new CompanyDuplicateStatusMessage(ev.CompanyId.ToString(), Enum.Parse<CompanyEventStatus>(ev.Status.ToString()), ev.Log));
        }
    }
}
