using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Companies.Events;

/// <summary>
/// Reports progress of adding a company. Log carries text for that status update.
/// </summary>
public class CompanyAddEvent : IEvent
{
    public string CompanyId { get; }

    public string Log { get; }

    public CompanyEventStatus Status { get; }

    public CompanyAddEvent(string companyId, string log, CompanyEventStatus status)
    {
        CompanyId = companyId;
        Log = log;
        Status = status;
    }
}
