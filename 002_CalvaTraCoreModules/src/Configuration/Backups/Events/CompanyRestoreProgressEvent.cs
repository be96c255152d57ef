/*
 * Reports restore progress for a company, reusing the started-event base to carry its id and log
 * text.
 */
namespace CalvaTra.Core.Modules.Configuration.Backups.Events
{
    public class CompanyRestoreProgressEvent : CompanyRestoreStartedEvent
    {
        public CompanyRestoreProgressEvent(string companyId, string log) : base(companyId,log) { }

    }
}
