/*
 * Settings record holding company identity and contact details, a postal location given by
 * zip-code id, many general-ledger account ids, five bank name and account pairs, printer names,
 * report numbers, and rate, markup and limit values, plus logo and icon bytes. Every GL account
 * reference is a non-nullable long, so an unset one reads 0. Many option-like fields, such as
 * AutoBackOrders or PricePOs, are plain strings, so this type does not restrict their values.
 * SystemSetupPosted carries only an id.
 */
using System;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.Configurations
{
    public class SystemSetup
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? NameCont { get; set; }
        public string? ShortName { get; set; }
        public string? ReportStylesheetId { get; set; }
        public string? Initials { get; set; }
        public string? StreetAddress { get; set; }
        public string? ZipCodeId { get; set; }
        /// <summary>
        /// This navigation pairs with ZipCodeId above, and either of them may be null.
        /// </summary>
        public ZipCode? ZipCode { get; set; }
        public string? ZipExt { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Fax { get; set; }
        public string? Website { get; set; }
        /// <summary>
        /// SystemDate is nullable, so a settings record can exist with no system date set.
        /// </summary>
        public DateTime? SystemDate { get; set; }
        /// <summary>
        /// YearEndMonth is a plain long, and nothing in this type keeps it within the twelve
        /// months.
        /// </summary>
        public long YearEndMonth { get; set; }
        public long ARGLAccountId { get; set; }
        public long APGLAccountId { get; set; }
        public long PayrollCashGLAccountId { get; set; }
        public long InventoryStartGLAccountId { get; set; }
        public long InventoryEndGLAccountId { get; set; }
        public long InventoryReversal { get; set; }
        public long RetainedEarningsGLAccountId { get; set; }
        public long SaleStartGLAccountId { get; set; }
        public long PurchaseStartGLAccountId { get; set; }
        public long PurchaseEndGLAccountId { get; set; }
        /// <summary>
        /// Bank slots 1 to 5 each pair a name string with a GL account id. The pairs are
        /// interleaved with unrelated fields rather than held in a list, so another slot would need
        /// new properties.
        /// </summary>
        public string? Bank1Name { get; set; }
        public long Bank1GLAccountId { get; set; }
        public string? SpecialAltBScreens { get; set; }
        public string? Bank2Name { get; set; }
        public long Bank2GLAccountId { get; set; }
        public string? OrderPrinter { get; set; }
        public string? Bank3Name { get; set; }
        public long Bank3GLAccountId { get; set; }
        public string? CompanyNumber { get; set; }
        public string? Bank4Name { get; set; }
        public long Bank4GLAccountId { get; set; }
        public string? LabelPrinter { get; set; }
        public string? Bank5Name { get; set; }
        public long Bank5GLAccountId { get; set; }
        public long FloorPlanningGLAccountId { get; set; }
        public long DepartmentMultiplier { get; set; }
        public string? CustomerTypeId { get; set; }
        /// <summary>
        /// Rates, markups, limits and charges are decimals, which avoids binary floating-point
        /// rounding on money amounts.
        /// </summary>
        public decimal InventoryMarkup { get; set; }
        public string? Tax { get; set; }
        /// <summary>
        /// The FC group holds day counts as longs, the rate and minimum charge as decimals, a
        /// remark, a GL account id and the CompoundInt option string. LastFCDate is nullable, so it
        /// may be unset.
        /// </summary>
        public long FCDaysFree { get; set; }
        public string? FCRemark { get; set; }
        public decimal FCRate { get; set; }
        public decimal FCMinimumCharge { get; set; }
        public long FCDays { get; set; }
        public long FCGLAccountId { get; set; }
        public string? CompoundInt { get; set; }
        public DateTime? LastFCDate { get; set; }
        public long MaximumProposalId { get; set; }
        public long CustomerStatementReportNumber { get; set; }
        /// <summary>
        /// The lower and upper statement limits are independent decimals, and nothing here keeps
        /// the lower one below the upper one.
        /// </summary>
        public decimal LowerStatementLimit { get; set; }
        public decimal UpperStatementLimit { get; set; }
        public long APLedgerGLAccountId { get; set; }
        public long APDiscountGLAccountId { get; set; }
        public long SuspenseGLAccountId { get; set; }
        public string? SuppressStockErrors { get; set; }
        public string? PriceUpdateId { get; set; }
        public long APGLAdder { get; set; }
        /// <summary>
        /// The OT group pairs decimal base and factor values with long day counts.
        /// </summary>
        public decimal OTBase { get; set; }
        public decimal OTFactor { get; set; }
        public long OTPerDays { get; set; }
        public long OTPerEndDay { get; set; }
        public string? APCloseout { get; set; }
        public string? AutoBackOrders { get; set; }
        public string? ARInvoiceMessage { get; set; }
        public long PrintCustomerMessageNumber { get; set; }
        public long ARDiscountGLAccountId { get; set; }
        public long SaleGLAccountId { get; set; }
        public long PurchaseGLAccountId { get; set; }
        public string? OmitCompanyHeadingARInvoice { get; set; }
        public string? APCheckPrinter { get; set; }
        public string? GLCheckPrinter { get; set; }
        public string? ARInvoicePrinter { get; set; }
        public string? EIN { get; set; }
        public long SubcontractGLAccountId { get; set; }
        public long SubcontractAdder { get; set; }
        public long ARInvoiceReportNumber { get; set; }
        public long JobLaborSaleGLAccountId { get; set; }
        public long JobMaterialSaleGLAccountId { get; set; }
        public long JobSubContractSaleGLAccountId { get; set; }
        public decimal JobAPMaterialMarkup { get; set; }
        public decimal JobAPSubcontractMarkup { get; set; }
        public decimal PriceUpdateMultiplier { get; set; }
        public string? BillingJobClassId { get; set; }
        public string? PricePOs { get; set; }
        public string? DepositTicketBankAccountId { get; set; }
        public string? CreateQuotePriceFile { get; set; }
        public string? GLStatementFootnote { get; set; }
        public string? AutoPostDeposits { get; set; }
        public decimal APBookIncrease { get; set; }
        public long POSInvoiceReportNumber { get; set; }
        public long CommissionSaleStartGLAccountId { get; set; }
        public long CommissionSaleEndGLAccountId { get; set; }
        public long PaycheckSequenceNumber { get; set; }
        public long SpecialDepositGLAccountId { get; set; }
        public string? MultiLocationId { get; set; }
        public long DepartmentStartNumber { get; set; }
        public long CurrentPeriodNumber { get; set; }
        public long PeriodsPerYear { get; set; }
        public long YearBeginningFieldNumber { get; set; }
        /// <summary>
        /// These two counts are int, while the other numeric counts in this record are long.
        /// </summary>
        public int NumberOfArInvoices { get; set; }
        public int AutoBackupUserNumber { get; set; }
        /// <summary>
        /// Field202 and Field203 are nullable decimals, unlike the decimals above, so they can hold
        /// no value at all.
        /// </summary>
        public decimal? Field202 { get; set; }
        public decimal? Field203 { get; set; }
        /// <summary>
        /// Logo and Icon hold raw bytes and are null when nothing is stored.
        /// </summary>
        public byte[]? Logo { get; set; }
        public byte[]? Icon { get; set; }
    }

    public class SystemSetupPosted
    {
        public string? Id { get; set; }
    }
}
