/*
 * Located addresses made of a geographic point, street parts, a full address string and an integer
 * postal-code reference. A location may point at a customer, employee, name or vendor through
 * nullable string ids, and nothing here requires exactly one of them. Locations and postal codes
 * each keep a list of Verification entries, each holding a date, a provider and that provider's
 * id.
 */
using System.Collections.Generic;
using HotChocolate;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataModels.Contacts
{
    public class Location : BaseModel
    {
        public string? Id { get; set; }
        /// <summary>
        /// Geometry has no GraphQL type; callers read the position through their own fields.
        /// </summary>
        [GraphQLIgnore]
        public Point? Coordinates { get; set; }
        public string? HouseNumber { get; set; }
        public string? Street { get; set; }
        public string? CompleteAddress { get; set; }
        /// <summary>
        /// PostalCodeId is a non-nullable int, so a location always carries a value, which is 0
        /// when unset.
        /// </summary>
        public int PostalCodeId { get; set; }
        public PostalCode? PostalCode { get; set; }
        public string? CustomerId { get; set; }
        public string? EmployeeId { get; set; }
        public string? NameId { get; set; }
        public string? VendorId { get; set; }
        public List<Verification>? Verifications { get; set; }
    }

    public class PostalCode : BaseModel
    {
        public int Id { get; set; }
        public string? Code { get; set; }
        public string? City { get; set; }
        public string? Area { get; set; }
        public string? State { get; set; }
        public string? Country { get; set; }
        /// <summary>
        /// This list has no initializer, so it is null until assigned, even though it is declared
        /// non-nullable, unlike Location.Verifications.
        /// </summary>
        public List<Verification> Verifications { get; set; }
    }

    /// <summary>
    /// Verification has no key property of its own and exists only inside the lists above.
    /// </summary>
    public class Verification
    {
        public DateTime Date { get; set; }
        public string? Provider { get; set; }
        public string? VerificationId { get; set; }
    }
}
