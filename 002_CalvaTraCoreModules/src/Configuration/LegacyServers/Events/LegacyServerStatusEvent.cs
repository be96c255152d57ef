using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.Events;

/// <summary>
/// Raised when the process of a legacy server starts or stops running.
/// </summary>
public class LegacyServerStatusEvent : IEvent
{
    public required string ServerId { get; init; }

    public required bool IsRunning { get; init; }
}
