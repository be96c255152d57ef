/*
 * Stages a company duplication event reports: start, then completion or failure.
 */
namespace CalvaTra.Core.Modules.Configuration.Companies.Events;

public enum CompanyDuplicateEventStatus
{
    Started,
    Finished,
    Error
}
