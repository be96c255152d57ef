/*
 * Event-bus message announcing a change to a legacy server, carrying the server entity and the
 * kind of change, both required.
 */
using CalvaTra.API.Lib.Events;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using libc.eventbus.Types;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.Events;

public class LegacyServerChangeEvent : IEvent
{
    /// <summary>
    /// 	Change type.
    /// </summary>
    public required EntityEventTypes EventType { get; init; }

    /// <summary>
    /// 	Legacy server.
    /// </summary>
    public required LegacyServer Server { get; init; }
}
