namespace CalvaTra.Integrations.AddressLookup.Here
{
    /// <summary>
    /// One item of a HERE geocode result: its id, address and position.
    /// </summary>
    public class HereMapsItem
    {
        public string Id { get; set; }
        public HereMapsAddress Address { get; set; }
        public HereMapsPosition Position { get; set; }
    }

    public class HereMapsAddress
    {
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string Postalcode { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string StateCode { get; set; }
        public string CountryCode { get; set; }
    }
}
