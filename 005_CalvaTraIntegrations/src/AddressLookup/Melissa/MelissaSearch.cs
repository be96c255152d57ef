namespace CalvaTra.Integrations.AddressLookup.Melissa
{
    /// <summary>
    /// One match of a Melissa address check; the coordinates come as text.
    /// </summary>
    public class MelissaSearch
    {
        public string MelissaAddressKey { get; set; }
        public string AddressHouseNumber { get; set; }
        public string AddressStreetName { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string CountyName { get; set; }
        public string State { get; set; }
        public string CountryCode { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
}
