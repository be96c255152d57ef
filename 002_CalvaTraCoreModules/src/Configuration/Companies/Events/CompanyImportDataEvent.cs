using CalvaTra.Core.Modules.Configuration.Companies.Models;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Companies.Events;

/// <summary>
/// Published for each progress message of the data import step of a bulk import.
/// </summary>
public class CompanyImportDataEvent : IEvent
{
    public CompanyImportDataStatus Status { get; }

    public CompanyImportDataEvent(CompanyImportDataStatus status)
    {
        Status = status;
    }
}
