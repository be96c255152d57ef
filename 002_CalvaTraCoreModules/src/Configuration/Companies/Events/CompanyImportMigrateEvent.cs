using CalvaTra.Core.Modules.Configuration.Companies.Models;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Companies.Events;

/// <summary>
/// Published for each progress message of the migration step of a bulk import.
/// </summary>
public class CompanyImportMigrateEvent : IEvent
{
    public CompanyImportMigrateStatus Status { get; }

    public CompanyImportMigrateEvent(CompanyImportMigrateStatus status)
    {
        Status = status;
    }
}
