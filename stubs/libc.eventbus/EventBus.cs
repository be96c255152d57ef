// Stand-in for the libc.eventbus package, which no package source serves: an event is published to
// every handler of its type that the service provider holds.
using Microsoft.Extensions.DependencyInjection;

namespace libc.eventbus.Types
{
    public interface IEvent
    {
    }

    public interface IEventHandler<in TEvent> where TEvent : IEvent
    {
        Task Handle(TEvent ev);
    }
}

namespace libc.eventbus
{
    using libc.eventbus.Types;

    public class EventBus
    {
        private readonly IServiceProvider services;

        public EventBus(IServiceProvider services)
        {
            this.services = services;
        }

        public async Task PublishAsync<TEvent>(TEvent ev) where TEvent : IEvent
        {
            foreach (var handler in services.GetServices<IEventHandler<TEvent>>())
            {
                await handler.Handle(ev);
            }
        }
    }
}
