/*
 * Event carrying the Galaxy connection state, which is set through the constructor or an
 * initializer.
 */
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.Events
{
    public class GalaxyConnectionEvent : IEvent
    {
        public bool Connected { get; init; }

        public GalaxyConnectionEvent(bool connected)
        {
            Connected = connected;
        }
    }
}
