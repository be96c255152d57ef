/*
 * Immutable event-bus message carrying a company duplication's company id, log text and status,
 * all set once through the constructor and read-only afterwards.
 */
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Companies.Events;

public class CompanyDuplicationEvent : IEvent
{
    public Guid CompanyId { get; }

    public string Log { get; }
    
    public CompanyDuplicateEventStatus Status { get; }

    public CompanyDuplicationEvent(Guid companyId, string log, CompanyDuplicateEventStatus status)
    {
        CompanyId = companyId;
        Log = log;
        Status = status;
    }
}
