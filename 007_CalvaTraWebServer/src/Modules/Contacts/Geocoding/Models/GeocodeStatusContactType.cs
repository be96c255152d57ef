namespace CalvaTra.WebServer.Modules.Contacts.Geocoding.Models
{
    /// <summary>
    /// The kind of contact a bulk geocode works through.
    /// </summary>
    public enum GeocodeStatusContactType
    {
        Customer,
        Name,
        Vendor,
        Employee
    }
}
