/*
 * Carries a customer's fields into validators as one flat model. Its value types are nullable, so
 * an unset amount, flag or enum can be told apart from zero, false or a default member.
 */
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A customer as its validators see it. Every field is nullable, so a rule can test for
    /// absence; the zip code is its validation model.
    /// </summary>
    public class CustomerValidate : IValidatableModel
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Attention { get; set; }
        public string? StreetAddress { get; set; }
        /// <summary>
        /// This is only the key of the zip code. It can be set while ZipCode is null, so a rule
        /// that inspects the code itself must test ZipCode.
        /// </summary>
        public string? ZipCodeId { get; set; }
        /// <summary>
        /// The zip code as its own validation model, set apart from ZipCodeId.
        /// </summary>
        public ZipCodeValidate? ZipCode { get; set; }
        public string? ZipExt { get; set; }
        public string? Email { get; set; }
        public string? OfficePhone { get; set; }
        public string? HomePhone { get; set; }
        public string? PrintCode { get; set; }
        /// <summary>
        /// Null when unset, so a rule can tell a missing credit limit from a limit of 0.
        /// </summary>
        public decimal? CreditLimit { get; set; }
        /// <summary>
        /// Has three states: null when unset, otherwise true or false.
        /// </summary>
        public bool? AllowLateCharge { get; set; }
        public string? TaxStatus { get; set; }
        public string? DiscountLevel { get; set; }
        public string? RemainOnFile { get; set; }
        public string? ShipVia { get; set; }
        public string? Terms { get; set; }
        public string? SalespersonId { get; set; }
        public string? Advertiser { get; set; }
        public string? ShipToNameId { get; set; }
        public string? CustomerTypeId { get; set; }
        public string? Message1 { get; set; }
        public string? Message2 { get; set; }
        public string? Message3 { get; set; }
        public string? Alert { get; set; }
        public string? ContactPerson { get; set; }
        public string? ContactType { get; set; }
        public string? Billing { get; set; }
        public string? Commission { get; set; }
        public string? Zone { get; set; }
        public string? Fax { get; set; }
        /// <summary>
        /// A nullable enum, so an unset value reads as null rather than as the enum's default
        /// value.
        /// </summary>
        public ResidentialCommercial? ShipResidentialCommercial { get; set; }
        public string? OldId { get; set; }
        public string? ChurchGroup { get; set; }
        public string? ScanWords { get; set; }
        public string? DriversLicenseId { get; set; }
        public string? NewCustomerId { get; set; }
        public string? SecondaryAddress { get; set; }
        public string? ShipAddress2 { get; set; }
        public string? ShipAddress3 { get; set; }
        public string? ShipAddress4 { get; set; }
        public string? Prefix { get; set; }
        public string? Field51 { get; set; }
        public string? Field52 { get; set; }
        public string? Field53 { get; set; }
        public string? Field54 { get; set; }
        public string? Field55 { get; set; }
        public string? Field56 { get; set; }
        /// <summary>
        /// A nullable string, while RecurringCharges2 is a plain int that reads 0 instead of null
        /// when unset, so the two show an absent value differently.
        /// </summary>
        public string? RecurringCharges1 { get; set; }
        public string? AutoAddItemsToInvoice { get; set; }

        /// <summary>
        /// The number of credit cards saved for recurring charges; 0 while none is on record.
        /// </summary>
        public int RecurringCharges2 { get; set; }
    }
}
