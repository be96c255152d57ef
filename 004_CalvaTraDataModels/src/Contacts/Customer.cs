/*
 * Customer record with contact and address fields, credit, tax and shipping settings, a zip-code
 * reference, and navigations to a ship-to Name, a CustomerType, its posted form and its Locations.
 * Customer and CustomerPosted point at each other, so the two navigations form a cycle between the
 * objects. CustomerSearchTerms is a BaseSearchModel keyed by a string id, and CustomerType carries
 * a description and an integer GL adder.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.BaseModels;

namespace CalvaTra.DataModels.Contacts
{
    public class Customer
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Attention { get; set; }
        public string? StreetAddress { get; set; }
        public string? ZipCodeId { get; set; }
        public ZipCode? ZipCode { get; set; }
        public string? ZipExt { get; set; }
        public string? Email { get; set; }
        public string? OfficePhone { get; set; }
        public string? HomePhone { get; set; }
        public string? PrintCode { get; set; }
        /// <summary>
        /// CreditLimit is a non-nullable decimal, so a customer with no limit recorded holds 0.
        /// </summary>
        public decimal CreditLimit { get; set; }
        /// <summary>
        /// AllowLateCharge is a nullable bool, so it has three states: true, false and unset.
        /// </summary>
        public bool? AllowLateCharge { get; set; }
        public string? TaxStatus { get; set; }
        public string? DiscountLevel { get; set; }
        public string? RemainOnFile { get; set; }
        public string? ShipVia { get; set; }
        public string? Terms { get; set; }
        public string? SalespersonId { get; set; }
        public string? Advertiser { get; set; }
        /// <summary>
        /// ShipToNameId pairs with the ShipToName navigation to a Name record, and either may be
        /// null.
        /// </summary>
        public string? ShipToNameId { get; set; }
        public Name? ShipToName { get; set; }
        public string? CustomerTypeId { get; set; }
        public CustomerType? CustomerType { get; set; }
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
        /// A nullable enum, so it is null when the customer's ship address is marked neither R nor
        /// C.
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
        public string? RecurringCharges1 { get; set; }
        public string? AutoAddItemsToInvoice { get; set; }
        /// <summary>
        /// This navigation completes the cycle with CustomerPosted.Customer, and it is null when no
        /// posted form is attached.
        /// </summary>
        public CustomerPosted? CustomerPosted { get; set; }
        /// <summary>
        /// Declared as a nullable list with no initializer, so it stays null until it is assigned.
        /// Location also links back through its CustomerId string.
        /// </summary>
        public List<Location>? Locations { get; set; }
    }

    public class CustomerPosted
    {
        public string? Id { get; set; }
        public Customer? Customer { get; set; }
    }

    public class CustomerSearchTerms : BaseSearchModel<string>
    {
    }

    public class CustomerType
    {
        public string? Id { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// GlAdder is an int and defaults to 0.
        /// </summary>
        public int GlAdder { get; set; }
    }
}
