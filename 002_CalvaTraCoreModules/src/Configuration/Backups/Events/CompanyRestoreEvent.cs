/*
 * Event-bus message reporting a company restore; status defaults to in-progress and log to empty
 * text.
 */
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Backups.Events;

public class CompanyRestoreEvent : IEvent
{
    public required string CompanyId { get; init; }

    public string Log { get; init; } = string.Empty;

    public Status Status { get; init; } = Status.Progress;
}
