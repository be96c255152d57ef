namespace CalvaTra.Core.Modules.Configuration.Companies.Models
{
    /// <summary>
    /// A set of seed data that can be installed in a new company's database; the options are
    /// configured in the "SeedData" settings section and chosen by id.
    /// </summary>
    public class SeedDataOption
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
