using CalvaTra.Core.Modules.Configuration.Companies.Models;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Companies.Events;

/// <summary>
/// Published for each progress message of the database creation step of a bulk import.
/// </summary>
public class CompanyImportCreateEvent : IEvent
{
    public CompanyImportCreateStatus Status { get; }

    public CompanyImportCreateEvent(CompanyImportCreateStatus status)
    {
        Status = status;
    }
}
