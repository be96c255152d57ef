/*
 * Data-free event that triggers GalaxyKeysReadyEventHandler.
 */
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.Events
{
    public class GalaxyKeysReadyEvent : IEvent
    {


        public GalaxyKeysReadyEvent()
        {

        }
    }
}
