/*
 * Holds the company's contact and location details returned by the CompanyInfo query, with
 * optional decimal coordinates and the zip code given both as an ID and as an entity.
 */
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.WebServer.Modules.Configuration.Setup.Models
{
    public class CompanyInfo
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public string ZipCodeId { get; set; }

        public ZipCode ZipCode { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public string Fax { get; set; }
        
        public string Website { get; set; }

        public decimal? Lattitude { get; set; }

        public decimal? Longitude { get; set; }
    }
}
