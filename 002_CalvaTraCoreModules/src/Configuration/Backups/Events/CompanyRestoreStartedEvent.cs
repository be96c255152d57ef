using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.Backups.Events
{
    /// <summary>
    /// Raised when a backup starts to be restored into a company's database; the progress and
    /// finished events derive from it.
    /// </summary>
    public class CompanyRestoreStartedEvent : IEvent
    {
        public CompanyRestoreStartedEvent(string companyId, string log)
        {
            CompanyId = companyId;
            Log = log;
        }

        public string CompanyId { get; }

        public string Log { get; }
    }
}
