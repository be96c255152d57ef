/*
 * Stored address with one line, a zip-code reference given both as an id and as a navigation, and
 * the BaseModel timestamps.
 */
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.Addresses
{
    public class Address : BaseModel
    {
        public string? Id { get; set; }
        public string? Line1 { get; set; }
        public string? ZipCodeId { get; set; }
        public ZipCode? ZipCode { get; set; }
    }
}
