/*
 * Carries the editable fields of a company. String fields start as empty strings, except
 * ThemeName, which starts as "blue", so an omitted value is not null. Numbers default to zero and
 * ThemeMode defaults to Light.
 */
using CalvaTra.Core.Lib;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.Inputs
{
    public class CompanyUpdateInput
    {
        public string Id { get; set; } = ""; 

        public string Name { get; set; } = "";
        
        public string ShortName { get; set; } = "";
        
        public string Initials { get; set; } = ""; 

        public string ThemeName { get; set; } = "blue";

        public int LegacyServerNumber { get; set; }
        
        public int Number { get; set; }

        public string ClientAppUrl { get; set; } = string.Empty;

        public string PublicUrl { get; set; } = string.Empty;
        
        public ThemeMode ThemeMode {get;set;}
    }
}
