/*
 * Keeps a legacy server's OpenID application in step with that server's lifecycle events by
 * awaiting the manager's update or delete call.
 */
using CalvaTra.Core.Modules.Configuration.LegacyServers.Events;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.OAuthServices;

public class LegacyServerChangeEventHandler : IEventHandler<LegacyServerChangeEvent>
{
    private readonly OpenIdAppManager appManager;

    public LegacyServerChangeEventHandler(OpenIdAppManager appManager)
    {
        this.appManager = appManager;
    }

    public async Task Handle(LegacyServerChangeEvent ev)
    {
        // Inserts and updates share one path. Any other event type, such as a deletion, removes
        // the server's app instead.
        if (ev != null && (ev.EventType == API.Lib.Events.EntityEventTypes.Insert || ev.EventType == API.Lib.Events.EntityEventTypes.Update))
        {
            await appManager.UpdateLegacyServer(ev.Server);
        }
        else
        {
            await appManager.DeleteLegacyServer(ev.Server);
        }
    }
}
