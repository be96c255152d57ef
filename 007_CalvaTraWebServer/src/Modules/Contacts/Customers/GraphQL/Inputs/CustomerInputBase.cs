/*
 * Holds the fields shared by customer inputs such as CustomerAddInput, each set only at
 * initialization. Name defaults to an empty string; every other value is nullable and defaults to
 * null, so a mapper can skip what was not sent. The zip code and a new ship-to name arrive as
 * nested inputs.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Inputs;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Inputs;

namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Inputs
{
    /// <summary>
    /// Shared field set for customer inputs. Optional values are nullable so the mappers can tell
    /// "not sent" from an empty value.
    /// </summary>
    public abstract class CustomerInputBase
    {
        /// <summary>
        /// The only non-nullable field: an input that leaves it out carries an empty string, never
        /// null.
        /// </summary>
        public string Name { get; init; } = string.Empty;
        public string? Attention { get; init; }
        public string? StreetAddress { get; init; }
        /// <summary>
        /// A whole nested zip code input rather than an id; null means none was sent.
        /// </summary>
        public ZipCodeInput? ZipCode { get; init; } = null;
        public string? ZipExt { get; init; }
        public string? Email { get; init; }
        public string? OfficePhone { get; init; }
        public string? HomePhone { get; init; }
        public string? PrintCode { get; init; }
        /// <summary>
        /// A nullable decimal, like the bool? below, keeps a value that was not sent apart from a
        /// real 0 or false.
        /// </summary>
        public decimal? CreditLimit { get; init; }
        public bool? AllowLateCharge { get; init; }
        public string? TaxStatus { get; init; }
        public string? DiscountLevel { get; init; }
        public string? RemainOnFile { get; init; }
        public string? ShipVia { get; init; }
        public string? Terms { get; init; }
        public string? SalespersonId { get; init; }
        public string? Advertiser { get; init; }
        /// <summary>
        /// Points at an existing name by id, while ShipToNameAdd creates a new one.
        /// </summary>
        public string? ShipToNameId { get; init; }
        public string? CustomerTypeId { get; init; }
        public string? Message1 { get; init; }
        public string? Message2 { get; init; }
        public string? Message3 { get; init; }
        public string? Alert { get; init; }
        public string? ContactPerson { get; init; }
        public string? ContactType { get; init; }
        public string? Billing { get; init; }
        public string? Commission { get; init; }
        public string? Zone { get; init; }
        public string? Fax { get; init; }
        /// <summary>
        /// A nullable enum, so leaving it out differs from sending its first member.
        /// </summary>
        public ResidentialCommercial? ShipResidentialCommercial { get; init; }
        public string? OldId { get; init; }
        public string? ChurchGroup { get; init; }
        public string? ScanWords { get; init; }
        public string? DriversLicenseId { get; init; }
        public string? NewCustomerId { get; init; }
        public string? SecondaryAddress { get; init; }
        public string? ShipAddress2 { get; init; }
        public string? ShipAddress3 { get; init; }
        public string? ShipAddress4 { get; init; }
        public string? Prefix { get; init; }
        public string? Field51 { get; init; }
        public string? Field52 { get; init; }
        public string? Field53 { get; init; }
        public string? Field54 { get; init; }
        public string? Field55 { get; init; }
        public string? Field56 { get; init; }
        public string? RecurringCharges1 { get; init; }
        public string? AutoAddItemsToInvoice { get; init; }

        /// <summary>
        /// A new ship-to name created with the customer and linked to it.
        /// </summary>
        public NameAddInput? ShipToNameAdd { get; init; } = null;
    }
}
