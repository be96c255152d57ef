/*
 * GraphQL input shape for writing a zip code. Id defaults to an empty string, and the other fields
 * are optional; ZipCodeInputMapper turns any null among them into an empty string.
 */
namespace CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Inputs
{
    public class ZipCodeInput
    {
        public string Id { get; init; } = string.Empty;
        public string? City { get; init; }
        public string? State { get; init; }
        public string? Country { get; init; }
        public string? GeographicalArea { get; init; }
        public string? GroupEnd { get; init; }
        public string? County { get; init; }
        public string? Spare7 { get; init; }
        public string? TaxStatus { get; init; }
    }
}
