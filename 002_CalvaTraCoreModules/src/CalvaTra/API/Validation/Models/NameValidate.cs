/*
 * Carries a name record to validation as flat nullable properties, with no logic of its own. Its
 * zip code is held both as ZipCodeId and as a nested ZipCodeValidate, so zip rules can reach the
 * city, state and tax data. Bill-to slots and spares are numbered from zero.
 */
using System;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A name as its validators see it. Every field is nullable, so a rule can test for absence;
    /// the zip code is its validation model.
    /// </summary>
    public class NameValidate : IValidatableModel
    {
        public string? Id { get; set; }
        public string? FullName { get; set; }
        public string? Attention { get; set; }
        public string? StreetAddress { get; set; }
        /// <summary>
        /// ZipCodeId and the nested ZipCode are set separately, and nothing here makes ZipCode.Id
        /// match ZipCodeId.
        /// </summary>
        public string? ZipCodeId { get; set; }
        public ZipCodeValidate? ZipCode { get; set; }
        public string? ZipExt { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? PrintCode { get; set; }
        public string? Title { get; set; }
        public string? GreetingName { get; set; }
        public string? Comment { get; set; }
        public string? MultiCodeY { get; set; }
        public string? MultiCodeZ { get; set; }
        /// <summary>
        /// The two bill-to customer ids are numbered 0 and 1.
        /// </summary>
        public string? BillTo0CustomerId { get; set; }
        public string? BillTo1CustomerId { get; set; }
        /// <summary>
        /// Both dates are optional DateTime? values. A rule ordering them has to handle either one
        /// being null.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public DateTime? DeathDate { get; set; }
        /// <summary>
        /// Parents are referenced by string id only, with no nested objects.
        /// </summary>
        public string? FatherNameId { get; set; }
        public string? MotherNameId { get; set; }
        public string? Sex { get; set; }
        public string? Fax { get; set; }
        public string? OldId { get; set; }
        /// <summary>
        /// The spare slots run from Spare0 to Spare9, ten strings in all.
        /// </summary>
        public string? Spare0 { get; set; }
        public string? Spare1 { get; set; }
        public string? Spare2 { get; set; }
        public string? Spare3 { get; set; }
        public string? Spare4 { get; set; }
        public string? Spare5 { get; set; }
        public string? Spare6 { get; set; }
        public string? Spare7 { get; set; }
        public string? Spare8 { get; set; }
        public string? Spare9 { get; set; }
        public string? ContactPerson { get; set; }
        public string? FedId { get; set; }
        public string? SubscriptionCode { get; set; }
        public string? BillCode { get; set; }
        public string? MessageImprintNumber { get; set; }
        public ResidentialCommercial? ShipResidentialCommercial { get; set; }
        public string? SecondaryAddress { get; set; }
        public string? TaxStatus { get; set; }
        public string? TaxNumber { get; set; }
        public DateTime? SalesTaxExpire { get; set; }
    }
}
