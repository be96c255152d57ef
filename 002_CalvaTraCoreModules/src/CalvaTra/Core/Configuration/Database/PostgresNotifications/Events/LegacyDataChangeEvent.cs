using libc.eventbus.Types;

namespace CalvaTra.Core.Configuration.Database.PostgresNotifications.Events;

/// <summary>
/// A row of a company table was inserted, updated or deleted: the table, the row's id and the
/// company, as the data_change triggers of the company database report them.
/// </summary>
public class LegacyDataChangeEvent : IEvent
{
    public string Table { get; set; }
    public string Id { get; set; }
    public string CompanyId { get; set; }
}
