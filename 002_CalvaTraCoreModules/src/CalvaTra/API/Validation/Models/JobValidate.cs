/*
 * Carries a job to validation as flat nullable properties, with no logic of its own, so every rule
 * lives in the validators. Customer and ZipCode are typed with the Customer and ZipCode classes
 * rather than validation models. NameValidate and VendorValidate, by contrast, use
 * ZipCodeValidate. Related entities appear both as an id string and as an object, and this type
 * does not keep the two in step. Numbered groups of dates, amounts and descriptions are separate
 * properties, so a rule covering a whole group has to read each member by name.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A job as its validators see it. Every field is nullable, so a rule can test for absence.
    /// </summary>
    public class JobValidate : IValidatableModel
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? NameCont { get; set; }
        public string? StreetAddress { get; set; }
        /// <summary>
        /// ZipCodeId and ZipCode, like CustomerId and Customer, are set independently. A rule may
        /// find an id with a null object, or an object whose own id differs from the string here.
        /// </summary>
        public string? ZipCodeId { get; set; }
        public string? ZipExt { get; set; }
        public string? CustomerId { get; set; }
        public Customer? Customer { get; set; }
        public ZipCode? ZipCode { get; set; }
        public string? JobPhone { get; set; }
        public string? SalespersonId { get; set; }
        public DateTime? AwardDate { get; set; }
        public DateTime? EndDate { get; set; }
        public decimal? CostFromScheduling { get; set; }
        public string? ContactPerson { get; set; }
        public string? Type { get; set; }
        /// <summary>
        /// This is a nullable value type, so null stands for an unset choice apart from any of its
        /// values.
        /// </summary>
        public JobFixedOvertime? FixedOty { get; set; }
        public string? TrimSize { get; set; }
        /// <summary>
        /// Page, color and copy counts are int?. A null means not given, while 0 is an explicit
        /// count.
        /// </summary>
        public int? BookPages { get; set; }
        public int? ManuscriptPages { get; set; }
        public ResidentialCommercial? ShipResidentialCommercial { get; set; }
        public int? NumberOfColors { get; set; }
        public int? NumberOfCopies { get; set; }
        public decimal? SubcontractDisc { get; set; }
        public string? LaborBillCode { get; set; }
        public string? BillCodeDetailCombineSubJobclass { get; set; }
        public string? InspectionDescription { get; set; }
        public DateTime? InspectionDate { get; set; }
        public string? Building { get; set; }
        public string? GroupId { get; set; }
        public string? JobClassId { get; set; }
        public string? Spare1 { get; set; }
        public decimal? EstimatedHours { get; set; }
        public int? ChangeOrders { get; set; }
        public decimal? AmountChangeOrders { get; set; }
        public decimal? ContractedPrice { get; set; }
        public decimal? CommissionDollars { get; set; }
        /// <summary>
        /// These percents are plain decimals. The type sets no range and no scale, so any bound has
        /// to come from a rule.
        /// </summary>
        public decimal? CommissionPercent { get; set; }
        public decimal? RetainerPercent { get; set; }
        public string? TaxCode { get; set; }
        public string? CustomerTypeId { get; set; }
        public DateTime? DateStarted { get; set; }
        public string? DepartmentId { get; set; }
        /// <summary>
        /// Overhead codes 1 to 4 are separate strings. No order or uniqueness among them is kept
        /// here.
        /// </summary>
        public string? OhCode1 { get; set; }
        public string? OhCode2 { get; set; }
        public string? OhCode3 { get; set; }
        public string? OhCode4 { get; set; }
        public decimal? FixedOverhead { get; set; }
        /// <summary>
        /// GL account references are long ids, unlike the string ids used for customers, zip codes
        /// and departments.
        /// </summary>
        public long? LaborSaleGlAccountId { get; set; }
        public long? MaterialSaleGlAccountId { get; set; }
        public long? SubContractSaleGlAccountId { get; set; }
        public string? ScaleWage { get; set; }
        public string? Advertiser { get; set; }
        public string? QuoteNumber { get; set; }
        public DateTime? QuoteDate { get; set; }
        public string? CallAnsweredBy { get; set; }
        public string? Foreman { get; set; }
        public string? JobDescription1 { get; set; }
        public string? JobDescription2 { get; set; }
        public string? JobDescription3 { get; set; }
        public string? JobDescription4 { get; set; }
        public string? JobDescription5 { get; set; }
        /// <summary>
        /// The three billing rates are independent decimals, and any of them may be null on its
        /// own.
        /// </summary>
        public decimal? LaborBillingRate1 { get; set; }
        public decimal? LaborBillingRate2 { get; set; }
        public decimal? LaborBillingRate3 { get; set; }
        public decimal? MaterialDiscountPercent { get; set; }
        public string? CustomerPo { get; set; }
        public string? CustomerTerms { get; set; }
        /// <summary>
        /// JobDates1 through JobDates8 are eight separate nullable dates. A rule over all of them
        /// must list each one.
        /// </summary>
        public DateTime? JobDates1 { get; set; }
        public DateTime? JobDates2 { get; set; }
        public DateTime? JobDates3 { get; set; }
        public DateTime? JobDates4 { get; set; }
        public DateTime? JobDates5 { get; set; }
        public DateTime? JobDates6 { get; set; }
        public DateTime? JobDates7 { get; set; }
        public DateTime? JobDates8 { get; set; }
        public DateTime? LastDateBilled { get; set; }
        public string? LastBillRefBilled { get; set; }
        public string? LastMatRefBilled { get; set; }
        public string? LastTimeRefBilled { get; set; }
        /// <summary>
        /// Billing slots 1 to 4 each hold a completion date, an amount to bill and a description.
        /// The slots are independent, so slot 3 can be filled while slot 2 is empty.
        /// </summary>
        public DateTime? DateCompleted1 { get; set; }
        public decimal? AmountToBill1 { get; set; }
        public string? BillDescription1 { get; set; }
        public DateTime? DateCompleted2 { get; set; }
        public decimal? AmountToBill2 { get; set; }
        public string? BillDescription2 { get; set; }
        public DateTime? DateCompleted3 { get; set; }
        public decimal? AmountToBill3 { get; set; }
        public string? BillDescription3 { get; set; }
        public DateTime? DateCompleted4 { get; set; }
        public decimal? AmountToBill4 { get; set; }
        public string? BillDescription4 { get; set; }
        /// <summary>
        /// These descriptions are numbered 0 to 9, starting at zero, while JobDescription and most
        /// other numbered groups here start at 1.
        /// </summary>
        public string? Description0 { get; set; }
        public string? Description1 { get; set; }
        public string? Description2 { get; set; }
        public string? Description3 { get; set; }
        public string? Description4 { get; set; }
        public string? Description5 { get; set; }
        public string? Description6 { get; set; }
        public string? Description7 { get; set; }
        public string? Description8 { get; set; }
        public string? Description9 { get; set; }
    }
}
