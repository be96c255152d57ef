/*
 * Declares the field set shared by the Name add, update and partial-update inputs. FullName is the
 * only non-nullable string and defaults to empty; every other member is nullable, so a mapper can
 * tell an omitted value from a supplied one. NameInputMapper turns null strings into empty
 * strings, while NamePartialInputMapper leaves the stored value untouched when a member is null.
 * All members are init-only, so an input cannot be changed after deserialization.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Inputs;
using System;

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Inputs
{
    public abstract class NameInputBase
    {
        public string FullName { get; init; } = string.Empty;
        public string? Attention { get; init; }
        public string? StreetAddress { get; init; }
        /// <summary>
        /// A nested zip code input; its Id becomes Name.ZipCodeId and the whole object is mapped
        /// into the ZipCode navigation.
        /// </summary>
        public ZipCodeInput? ZipCode { get; init; } = null;
        public string? ZipExt { get; init; }
        public string? Email { get; init; }
        public string? Phone { get; init; }
        public string? PrintCode { get; init; }
        public string? Title { get; init; }
        public string? GreetingName { get; init; }
        public string? Comment { get; init; }
        public string? MultiCodeY { get; init; }
        public string? MultiCodeZ { get; init; }
        public string? BillTo0CustomerId { get; init; }
        public string? BillTo1CustomerId { get; init; }
        /// <summary>
        /// Dates and the residential flag are nullable value types, so mappers test HasValue or
        /// copy them unchanged instead of substituting empty strings.
        /// </summary>
        public DateTime? BirthDate { get; init; }
        public DateTime? DeathDate { get; init; }
        public string? FatherNameId { get; init; }
        public string? MotherNameId { get; init; }
        public string? Sex { get; init; }
        public string? Fax { get; init; }
        public string? OldId { get; init; }
        public string? Spare0 { get; init; }
        public string? Spare1 { get; init; }
        public string? Spare2 { get; init; }
        public string? Spare3 { get; init; }
        public string? Spare4 { get; init; }
        public string? Spare5 { get; init; }
        public string? Spare6 { get; init; }
        public string? Spare7 { get; init; }
        public string? Spare8 { get; init; }
        public string? Spare9 { get; init; }
        public string? ContactPerson { get; init; }
        public string? FedId { get; init; }
        public string? SubscriptionCode { get; init; }
        public string? BillCode { get; init; }
        public string? MessageImprintNumber { get; init; }
        public ResidentialCommercial? ShipResidentialCommercial { get; init; }
        public string? SecondaryAddress { get; init; }
        public string? TaxStatus { get; init; }
        public string? TaxNumber { get; init; }
        public DateTime? SalesTaxExpire { get; init; }

    }
}
