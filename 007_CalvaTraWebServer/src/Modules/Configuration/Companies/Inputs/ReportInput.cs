/*
 * Carries a client's edited report for ReportUpdate. That method copies every field except Id and
 * IsCustom onto the stored report and reconciles CategoryLinks, so CategoryLinks has to be
 * supplied.
 */
using System.Collections.Generic;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.Inputs
{
    public class ReportInput
    {
        public string Id { get; set; }
        
        public string Name { get; set; }
        
        public string Notes { get; set; }
        
        public string CramId { get; set; }
        
        public bool IsCustom { get; set; }
        
        public int PrintChannelId { get; set; }
        
        public string DefaultParameters { get; set; }

        public List<CategoryLinkInput> CategoryLinks { get; set; }
    }
}
