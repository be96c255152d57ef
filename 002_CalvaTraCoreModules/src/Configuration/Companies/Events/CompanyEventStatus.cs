namespace CalvaTra.Core.Modules.Configuration.Companies.Events;

public enum CompanyEventStatus
{
    /// <summary>
    /// These are the stages reported while a company is added, restored or duplicated.
    /// </summary>
    Queued,
    Started,
    Progress,
    Finished,
    Error
}
