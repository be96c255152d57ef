/*
 * Holds a geocoding progress snapshot for one contact type: a Total count and a Current count,
 * both set through the constructor and left mutable.
 */
namespace CalvaTra.WebServer.Modules.Contacts.Geocoding.Models
{
    public class GeocodingStatusUpdate
    {
        public GeocodingStatusUpdate(GeocodeStatusContactType type, int total, int current)
        {
            this.ContactType = type;
            this.Total = total;
            this.Current = current;
        }
        public GeocodeStatusContactType ContactType { get; set; }
        public int Total { get; set; }
        public int Current { get; set; }
    }
}
