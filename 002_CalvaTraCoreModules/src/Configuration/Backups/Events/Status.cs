/*
 * Stages a backup event can report, ending in completion or failure.
 */
namespace CalvaTra.Core.Modules.Configuration.Backups.Events;

public enum Status
{
    Started,
    Progress,
    Finished,
    Error
}
