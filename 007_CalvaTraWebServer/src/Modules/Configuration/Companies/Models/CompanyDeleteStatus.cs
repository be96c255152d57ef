/*
 * Pairs a company id with log text about deleting that company; both fields start as empty
 * strings.
 */
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.Core.Modules.Configuration.Companies.Models;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.Models
{
    public class CompanyDeleteStatus
    {
        public string CompanyId { get; set; } = string.Empty;

        public string Log { get; set; } = string.Empty;
    }
}
