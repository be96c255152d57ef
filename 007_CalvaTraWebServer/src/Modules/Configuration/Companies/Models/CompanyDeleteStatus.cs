using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.DataModels.Modules.Configuration.Companies;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.Models
{
    /// <summary>
    /// Progress payload for a company deletion.
    /// </summary>
    public class CompanyDeleteStatus
    {
        public string CompanyId { get; set; } = string.Empty;

        public string Log { get; set; } = string.Empty;
    }
}
