/*
 * Identifies one report-to-category link by ids and custom flags; ReportUpdate matches links on
 * CategoryId and IsCustom.
 */
namespace CalvaTra.WebServer.Modules.Configuration.Companies.Inputs
{
    public class CategoryLinkInput
    {
        public string ReportId { get; set; }
        
        public string CategoryId { get; set; }

        public bool IsCustom { get; set; }

        public bool ReportIsCustom { get; set; }
    }
}
