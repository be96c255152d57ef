using CalvaTra.API.Lib.Database;
using CalvaTra.API.Lib.Events;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Companies.Events;

/// <summary>
/// Raised when a company entity changes. Changes may be null, for example when there is no
/// field-level diff.
/// </summary>
public class CompanyUpdatedEvent : IEvent
{
    /// <summary>
    /// 	Updated company.
    /// </summary>
    public required Company Company { get; init; }

    /// <summary>
    /// 	List of changed fields.
    /// </summary>
    public EntityChangedFields? Changes { get; init; }

    /// <summary>
    /// 	Change type.
    /// </summary>
    public required EntityEventTypes EventType { get; init; }
}
