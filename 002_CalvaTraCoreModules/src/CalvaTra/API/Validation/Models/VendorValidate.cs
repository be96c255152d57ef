/*
 * Carries a vendor to validation as flat nullable properties, with no logic of its own. Like
 * NameValidate, it holds the zip code both as ZipCodeId and as a nested ZipCodeValidate. Payment
 * terms are split across int? day counts, a decimal discount percent and string flags. The name
 * appears both whole and in parts.
 */
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A vendor as its validators see it. Every field is nullable, so a rule can test for
    /// absence; the zip code is its validation model.
    /// </summary>
    public class VendorValidate : IValidatableModel
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Attention { get; set; }
        public string? StreetAddress { get; set; }
        /// <summary>
        /// ZipCodeId and the nested ZipCode are independent, and nothing here keeps ZipCode.Id
        /// equal to ZipCodeId.
        /// </summary>
        public string? ZipCodeId { get; set; }
        public ZipCodeValidate? ZipCode { get; set; }
        public string? ZipExt { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? PrintCode { get; set; }
        /// <summary>
        /// This is a nullable decimal with no bound in the type. A null limit is not the same as a
        /// limit of 0.
        /// </summary>
        public decimal? CreditLimit { get; set; }
        public string? GlAccounts { get; set; }
        public string? FedId { get; set; }
        public string? FicaId { get; set; }
        public string? Salesperson { get; set; }
        public string? SalespersonPhone { get; set; }
        public string? PurchaserAccount { get; set; }
        /// <summary>
        /// The day counts are int? and the discount percent is decimal?. A rule relating discount
        /// days to net days must handle a null on either side.
        /// </summary>
        public int? OrigNetDays { get; set; }
        public int? DiscountDays { get; set; }
        public decimal? DiscountPercent { get; set; }
        public string? PoSpecialInstructions1 { get; set; }
        public string? PoSpecialInstructions2 { get; set; }
        public string? PoAddresses { get; set; }
        public string? AutoPay { get; set; }
        public string? Subcontract { get; set; }
        public string? Terms { get; set; }
        public string? Taxable { get; set; }
        public int? NewNetDays { get; set; }
        /// <summary>
        /// The spares run Spare1 to Spare7, then Spare9 to Spare14. There is no Spare8;
        /// SecondaryAddress sits in that place in the list.
        /// </summary>
        public string? Spare1 { get; set; }
        public string? DeletePo { get; set; }
        public string? Incorporated { get; set; }
        public string? Fax { get; set; }
        public string? PricePo { get; set; }
        public string? SalespersonFax { get; set; }
        public string? Remark { get; set; }
        /// <summary>
        /// Remit-to and order-from are string ids only, with no nested objects.
        /// </summary>
        public string? RemitToNameId { get; set; }
        public string? Fob { get; set; }
        public ResidentialCommercial? ShipResidentialCommercial { get; set; }
        public string? OldId { get; set; }
        public string? OrderFromVendorId { get; set; }
        public string? ListForPayment { get; set; }
        public string? Spare2 { get; set; }
        public string? Spare3 { get; set; }
        public string? Spare4 { get; set; }
        public string? Spare5 { get; set; }
        public string? Spare6 { get; set; }
        public string? Spare7 { get; set; }
        public string? SecondaryAddress { get; set; }
        public string? Spare9 { get; set; }
        public string? Spare10 { get; set; }
        public string? Spare11 { get; set; }
        /// <summary>
        /// Salutation, Last, First and Middle are separate from Name. The type does not derive one
        /// from the others.
        /// </summary>
        public string? Salutation { get; set; }
        public string? Last { get; set; }
        public string? First { get; set; }
        public string? Middle { get; set; }
        public string? Township { get; set; }
        public string? County { get; set; }
        public string? Spare12 { get; set; }
        public string? Spare13 { get; set; }
        public string? Spare14 { get; set; }
    }
}
