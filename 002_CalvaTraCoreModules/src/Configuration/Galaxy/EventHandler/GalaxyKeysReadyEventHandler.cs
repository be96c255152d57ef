/*
 * Handles GalaxyKeysReadyEvent by having LicenseKeyService refresh its keys. The event carries no
 * data, and any exception from the refresh passes straight back to the event bus.
 */
using CalvaTra.Core.Modules.Configuration.Galaxy.Events;
using CalvaTra.Core.Modules.Configuration.Licensing.Services;
using libc.eventbus.Types;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.EventHandler
{
    public class GalaxyKeysReadyEventHandler : IEventHandler<GalaxyKeysReadyEvent>
    {
        private readonly LicenseKeyService lks;

        public GalaxyKeysReadyEventHandler(LicenseKeyService lks)
        {
            this.lks = lks;
        }

        public async Task Handle(GalaxyKeysReadyEvent ev)
        {
            await lks.RefreshKeys();
        }
    }
}
