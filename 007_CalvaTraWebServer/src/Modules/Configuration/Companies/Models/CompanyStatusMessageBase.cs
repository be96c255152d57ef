/*
 * Shapes the progress messages pushed through the company subscriptions. Each message carries a
 * company id, a CompanyEventStatus step and a line of log text. The three subclasses add nothing
 * but their own type, so the add, restore and duplicate subscriptions each expose a distinct
 * message type.
 */
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.Core.Modules.Configuration.Companies.Models;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.Models
{
    public class CompanyStatusMessageBase
    {
        /// <summary>
        /// The property initializers run first and are then overwritten here, so passing null
        /// leaves CompanyId or Log null despite their empty-string defaults.
        /// </summary>
        public CompanyStatusMessageBase(string companyId, CompanyEventStatus eventId, string log)
        {
            this.CompanyId = companyId;
            this.EventId = eventId;
            this.Log = log;
        }

        public CompanyEventStatus EventId { get; set; }

        public string CompanyId { get; set; } = string.Empty;

        public string Log { get; set; } = string.Empty;
    }

    public class CompanyAddStatusMessage : CompanyStatusMessageBase
    {
        public CompanyAddStatusMessage(string companyId, CompanyEventStatus eventId, string log) : base(companyId, eventId, log)
        {
        }
    }

    public class CompanyRestoreStatusMessage : CompanyStatusMessageBase
    {
        public CompanyRestoreStatusMessage(string companyId, CompanyEventStatus eventId, string log) : base(companyId, eventId, log)
        {
        }
    }

    public class CompanyDuplicateStatusMessage : CompanyStatusMessageBase
    {
        public CompanyDuplicateStatusMessage(string companyId, CompanyEventStatus eventId, string log) : base(companyId, eventId, log)
        {
        }
    }
}
