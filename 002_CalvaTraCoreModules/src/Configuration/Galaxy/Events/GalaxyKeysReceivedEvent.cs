/*
 * Data-free event whose Ready property always returns true.
 */
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.Events
{
    public class GalaxyKeysReceivedEvent : IEvent
    {
        public bool Ready { get => true; }
        public GalaxyKeysReceivedEvent()
        {

        }
    }
}
