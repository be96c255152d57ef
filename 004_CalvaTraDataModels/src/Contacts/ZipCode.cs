/*
 * Postal code record whose place and tax fields are all optional strings, plus a search-terms type
 * whose type argument, string, is the same type as ZipCode.Id.
 */
using CalvaTra.DataModels.BaseModels;

namespace CalvaTra.DataModels.Contacts
{
    public class ZipCode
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

    public class ZipCodeSearchTerms : BaseSearchModel<string>
    {
    }
}
