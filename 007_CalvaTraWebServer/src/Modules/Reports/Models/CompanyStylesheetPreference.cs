/*
 * Pairs a company id with the stylesheet id chosen for its reports.
 */
namespace CalvaTra.WebServer.Modules.Reports.Models
{
    public class CompanyStylesheetPreference
    {
        public string CompanyId { set; get; }
        public string StylesheetId { set; get; }

    }
}
