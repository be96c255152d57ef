namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.Models
{
    /// <summary>
    /// One setting of a generator's configuration: its snake_case name, type name, current value
    /// as text and, for enums, the allowed values.
    /// </summary>
    public class DocumentGeneratorField
    {
        public string Field { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public string[] AvailableValues { get; set; }
    }
}
