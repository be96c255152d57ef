namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A zip code as its validators see it. Every field is nullable, so a rule can test for
    /// absence.
    /// </summary>
    public class ZipCodeValidate : IValidatableModel
    {
        public string? Id { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? Country { get; set; }
        public string? GeographicalArea { get; set; }
        public string? GroupEnd { get; set; }
        public string? County { get; set; }
        public string? Spare7 { get; set; }
        public string? TaxStatus { get; set; }
    }
}
