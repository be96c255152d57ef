using System;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models
{
    /// <summary>
    /// A stop of a load's route: where and when, with its address.
    /// </summary>
    public class Coordinates
    {
        public Coordinates(double latitude, double longitude, DateTime date, string? address)
        {
            Latitude = latitude;
            Longitude = longitude;
            Date = date;
            Address = address;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTime Date { get; set; }
        public string? Address { get; set; }
    }
}
