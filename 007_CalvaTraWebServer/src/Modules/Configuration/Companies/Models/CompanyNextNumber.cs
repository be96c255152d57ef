/*
 * Wraps a single company number so it can be returned to clients.
 */
namespace CalvaTra.WebServer.Modules.Configuration.Companies.Models
{
    public class CompanyNextNumber
    {
        public int Number { get; set; }
    }
}
