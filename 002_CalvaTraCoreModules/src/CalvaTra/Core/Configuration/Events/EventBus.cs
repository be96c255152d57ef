namespace CalvaTra.Core.Configuration.Events { public class EventBus : libc.eventbus.EventBus { public EventBus(IServiceProvider services) : base(services) { } } }
