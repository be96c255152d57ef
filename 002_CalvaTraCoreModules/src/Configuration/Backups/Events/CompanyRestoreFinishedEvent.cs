/*
 * Marks a finished company restore, handing the company id and log straight to the started-event
 * constructor.
 */
namespace CalvaTra.Core.Modules.Configuration.Backups.Events
{
    public class CompanyRestoreFinishedEvent : CompanyRestoreStartedEvent
    {
        public CompanyRestoreFinishedEvent(string companyId, string log) : base(companyId, log) { }

    }
}
