namespace CalvaTra.Core.Modules.Configuration.Companies.Models
{
    /// <summary>
    /// The names of a company: its name, and the short name and initials its own database keeps in
    /// the setup record.
    /// </summary>
    public class CompanyNames
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Initials { get; set; }
    }
}
