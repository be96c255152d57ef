/*
 * Describes investment-loan records as flat classes whose properties carry CramField indices and
 * whose tables are named by CramTable. InvestmentAccount and Lender are master records.
 * InvestmentTransaction rows point at an account and a lender by their string ids, and at GL
 * accounts by int ids. InvestmentAccountPosted and LenderPosted hold dated balance figures for
 * accounts and lenders. Each class numbers its indexed fields from 0 upward without gaps, and
 * ForeignTable on a field names the type whose id that field stores.
 */
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Salespeople;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace CalvaTra.DataModels.InvestmentLoan
{
    /// <summary>
    /// The table name is built with nameof, so it reads "InvestmentAccount/", and renaming the
    /// class changes this string along with it.
    /// </summary>
    [CramTable($"{nameof(InvestmentAccount)}/")]
    public class InvestmentAccount
    {
        /// <summary>
        /// Id is text, and InvestmentTransaction.InvestmentAccountId refers to it as text as well.
        /// </summary>
        [CramField(0)]
        public string Id { get; set; } = string.Empty;
        [CramField(1)]
        public string Name { get; set; } = string.Empty;
        [CramField(2)]
        public string CustodianName { get; set; } = string.Empty;
        [CramField(3)]
        public string StreetAddress { get; set; } = string.Empty;
        /// <summary>
        /// ZipCodeId stores the id of a ZipCode row, with ZipExt kept as a separate text field; the
        /// survivor and collateral addresses repeat this pair at indices 24–25 and 37–38.
        /// </summary>
        [CramField(4, ForeignTable = typeof(ZipCode))]
        public string ZipCodeId { get; set; } = string.Empty;
        [CramField(5)]
        public string ZipExt { get; set; } = string.Empty;
        [CramField(6)]
        public string Email { get; set; } = string.Empty;
        [CramField(7)]
        public string Phone { get; set; } = string.Empty;
        [CramField(8)]
        public string Fax { get; set; } = string.Empty;
        [CramField(9)]
        public string AlternatePhone { get; set; } = string.Empty;
        [CramField(10)]
        public string SSN { get; set; } = string.Empty;
        [CramField(11)]
        public string SpouseSSN { get; set; } = string.Empty;
        [CramField(12)]
        public string Form1099 { get; set; } = string.Empty;
        /// <summary>
        /// The three GL account links are plain int, so an account with none set reads as 0 rather
        /// than null.
        /// </summary>
        [CramField(13, ForeignTable = typeof(GlAccount))]
        public int CashClearingAccountId { get; set; }
        [CramField(14, ForeignTable = typeof(GlAccount))]
        public int InterestExpenseAccountId { get; set; }
        [CramField(15, ForeignTable = typeof(GlAccount))]
        public int LiabilityBalanceAccountId { get; set; }
        /// <summary>
        /// Dates here are nullable, so an unset setup, update, termination or similar date reads as
        /// null, while the numeric fields default to 0.
        /// </summary>
        [CramField(16)]
        public DateTime? SetupDate { get; set; }
        [CramField(17)]
        public DateTime? Updated { get; set; }
        [CramField(18)]
        public string InterestCompoundType { get; set; } = string.Empty;
        /// <summary>
        /// Nothing in this class limits PaymentDueDay to a range of days; any long value is
        /// accepted.
        /// </summary>
        [CramField(19)]
        public long PaymentDueDay { get; set; }
        [CramField(20)]
        public decimal RecurringPaymentAmount { get; set; }
        [CramField(21)]
        public string InterestPaymentYN { get; set; } = string.Empty;
        [CramField(22)]
        public string SurvivorName { get; set; } = string.Empty;
        [CramField(23)]
        public string SurvivorAddress { get; set; } = string.Empty;
        [CramField(24, ForeignTable = typeof(ZipCode))]
        public string SurvivorZipCodeId { get; set; } = string.Empty;
        [CramField(25)]
        public string SurvivorZipExt { get; set; } = string.Empty;
        [CramField(26, ForeignTable = typeof(Salesperson))]
        public string LoanOfficerId { get; set; } = string.Empty;
        [CramField(27)]
        public string Remark { get; set; } = string.Empty;
        [CramField(28)]
        public string IRAAccountNumber { get; set; } = string.Empty;
        /// <summary>
        /// OriginalLoanAmount is text, unlike CollateralValue and RecurringPaymentAmount, so it
        /// must be parsed before any arithmetic.
        /// </summary>
        [CramField(29)]
        public string OriginalLoanAmount { get; set; } = string.Empty;
        [CramField(30)]
        public string CollateralDescription { get; set; } = string.Empty;
        [CramField(31)]
        public string AccountType { get; set; } = string.Empty;
        [CramField(32)]
        public DateTime? TerminationDate { get; set; }
        [CramField(33)]
        public decimal CollateralValue { get; set; }
        [CramField(34)]
        public string CollateralName1 { get; set; } = string.Empty;
        [CramField(35)]
        public string CollateralName2 { get; set; } = string.Empty;
        [CramField(36)]
        public string CollateralStreetAddress { get; set; } = string.Empty;
        [CramField(37, ForeignTable = typeof(ZipCode))]
        public string CollateralZipCodeId { get; set; } = string.Empty;
        [CramField(38)]
        public string CollateralZipExt { get; set; } = string.Empty;
        [CramField(39)]
        public string CollateralCounty { get; set; } = string.Empty;
        [CramField(40)]
        public string CollateralTownship { get; set; } = string.Empty;
        [CramField(41)]
        public string PrintCode { get; set; } = string.Empty;
        [CramField(42)]
        public string PayFrequency { get; set; } = string.Empty;
        [CramField(43)]
        public DateTime? FirstPaymentDue { get; set; }
        [CramField(44, ForeignTable = typeof(Vendor))]
        public string SettlementCompanyId { get; set; } = string.Empty;
        [CramField(45)]
        public DateTime? BirthDate { get; set; }
        [CramField(46)]
        public DateTime? SpouseBirthDate { get; set; }
        [CramField(47)]
        public string Reserved1 { get; set; } = string.Empty;
        [CramField(48, ForeignTable = typeof(Lender))]
        public string LenderId { get; set; } = string.Empty;
        /// <summary>
        /// Constituency points at the Name type even though the property has a different name; the
        /// link comes only from ForeignTable, not from the property name.
        /// </summary>
        [CramField(49, ForeignTable = typeof(Name))]
        public string Constituency { get; set; } = string.Empty;
        [CramField(50)]
        public DateTime? UCCLapseDate { get; set; }
        [CramField(51)]
        public string LoanQuality { get; set; } = string.Empty;
        [CramField(52)]
        public string LoanIndustry { get; set; } = string.Empty;
        [CramField(53)]
        public string ProspectusState { get; set; } = string.Empty;
        [CramField(54)]
        public DateTime? MaturityDate { get; set; }
        [CramField(55)]
        public DateTime? CloseDate { get; set; }
        [CramField(56)]
        public string Reserved2 { get; set; } = string.Empty;
        [CramField(57)]
        public string Reserved3 { get; set; } = string.Empty;
    }

    /// <summary>
    /// The table name is derived from the account class's name as "InvestmentAccountPosted/", so
    /// renaming InvestmentAccount also renames this table.
    /// </summary>
    [CramTable($"{nameof(InvestmentAccount)}Posted/")]
    public class InvestmentAccountPosted
    {
        /// <summary>
        /// Id has no CramField, so the indices start at PostDate; this Id is nullable text, unlike
        /// the account's non-null Id.
        /// </summary>
        public string? Id { get; set; }
        [CramField(0)]
        public DateTime? PostDate { get; set; }
        [CramField(1)]
        public decimal PrincipalBalance { get; set; }
        [CramField(2)]
        public decimal InterestBalance { get; set; }
        [CramField(3)]
        public decimal CurrentInterestRate { get; set; }
        /// <summary>
        /// TransactionPtr starts as the text "[]" rather than an empty string, unlike the other
        /// text fields in this file.
        /// </summary>
        [CramField(4)]
        public string TransactionPtr { get; set; } = "[]";
        [CramField(5)]
        public decimal DueAmount { get; set; }
        /// <summary>
        /// The lender-side balances sit beside the account's own principal and interest balances in
        /// the same posted row.
        /// </summary>
        [CramField(6)]
        public decimal LenderPrincipalBalance { get; set; }
        [CramField(7)]
        public decimal LenderInterestBalance { get; set; }
        [CramField(8)]
        public decimal LenderInterestDiscount { get; set; }
    }

    /// <summary>
    /// Each row ties to one account through the text InvestmentAccountId and to GL accounts through
    /// three int ids; LenderId and LenderDiscount hold the lender's part of the same row.
    /// </summary>
    [CramTable($"{nameof(InvestmentTransaction)}/")]
    public class InvestmentTransaction
    {
        [CramField(0)]
        public int Id { get; set; }
        [CramField(1, ForeignTable = typeof(InvestmentAccount))]
        public string InvestmentAccountId { get; set; } = string.Empty;
        [CramField(2)]
        public DateTime? Date { get; set; }
        /// <summary>
        /// NewInterestRate is text, while the posted CurrentInterestRate is decimal, so moving a
        /// rate between them requires parsing.
        /// </summary>
        [CramField(3)]
        public string NewInterestRate { get; set; } = string.Empty;
        [CramField(4)]
        public decimal PrincipalAmount { get; set; }
        [CramField(5, ForeignTable = typeof(GlAccount))]
        public int PrincipalAccountId { get; set; }
        [CramField(6)]
        public decimal InterestAccrued { get; set; }
        [CramField(7, ForeignTable = typeof(GlAccount))]
        public int InterestAccountId { get; set; }
        [CramField(8)]
        public string TransactionType { get; set; } = string.Empty;
        [CramField(9, ForeignTable = typeof(GlAccount))]
        public int BalanceSheetAccountId { get; set; }
        [CramField(10)]
        public string CheckNumber { get; set; } = string.Empty;
        [CramField(11)]
        public string DepositLedgerId { get; set; } = string.Empty;
        /// <summary>
        /// DueAmount, TotalAmount and PastDueAmount are stored values; nothing in this class
        /// computes TotalAmount from PrincipalAmount and InterestAccrued.
        /// </summary>
        [CramField(12)]
        public decimal DueAmount { get; set; }
        [CramField(13)]
        public string PaymentLedgerId { get; set; } = string.Empty;
        [CramField(14)]
        public decimal TotalAmount { get; set; }
        [CramField(15, ForeignTable = typeof(Vendor))]
        public string PayeeVendorId { get; set; } = string.Empty;
        [CramField(16)]
        public string CheckMemo { get; set; } = string.Empty;
        [CramField(17, ForeignTable = typeof(Lender))]
        public string LenderId { get; set; } = string.Empty;
        [CramField(18)]
        public decimal LenderDiscount { get; set; }
        [CramField(19)]
        public decimal PastDueAmount { get; set; }
    }

    /// <summary>
    /// A lender shares InvestmentAccount's address and contact layout at indices 1 to 9, then adds
    /// its rate discount, pass-through type and three int GL account ids.
    /// </summary>
    [CramTable($"{nameof(Lender)}/")]
    public class Lender
    {
        [CramField(0)]
        public string Id { get; set; } = string.Empty;
        [CramField(1)]
        public string Name { get; set; } = string.Empty;
        [CramField(2)]
        public string Attention { get; set; } = string.Empty;
        [CramField(3)]
        public string StreetAddress { get; set; } = string.Empty;
        [CramField(4, ForeignTable = typeof(ZipCode))]
        public string ZipCodeId { get; set; } = string.Empty;
        [CramField(5)]
        public string ZipExt { get; set; } = string.Empty;
        [CramField(6)]
        public string Email { get; set; } = string.Empty;
        [CramField(7)]
        public string Phone { get; set; } = string.Empty;
        [CramField(8)]
        public string Fax { get; set; } = string.Empty;
        [CramField(9)]
        public string AlternatePhone { get; set; } = string.Empty;
        /// <summary>
        /// The property name is spelled IntrestRateDiscount, and any code that refers to it by name
        /// must use that exact spelling.
        /// </summary>
        [CramField(10)]
        public decimal IntrestRateDiscount { get; set; }
        [CramField(11)]
        public string InterestPassThroughType { get; set; } = string.Empty;
        [CramField(12)]
        public string Remark { get; set; } = string.Empty;
        [CramField(13, ForeignTable = typeof(GlAccount))]
        public int PrincipalAccountId { get; set; }
        [CramField(14, ForeignTable = typeof(GlAccount))]
        public int InterestAccountId { get; set; }
        [CramField(15, ForeignTable = typeof(GlAccount))]
        public int LiabilityAccountId { get; set; }
    }

    /// <summary>
    /// Holds a lender's balances as of a date, split into investor and loan figures; as in
    /// InvestmentAccountPosted, Id sits outside the numbered fields.
    /// </summary>
    [CramTable($"{nameof(Lender)}Posted/")]
    public class LenderPosted
    {
        public string? Id { get; set; }
        [CramField(0)]
        public DateTime? Date { get; set; }
        [CramField(1)]
        public decimal InvestorPrincipalBalance { get; set; }
        [CramField(2)]
        public decimal InvestorInterestBalance { get; set; }
        [CramField(3)]
        public decimal LoanPrincipalBalance { get; set; }
        [CramField(4)]
        public decimal LoanInterestBalance { get; set; }
        [CramField(5)]
        public decimal LoanInterestDiscount { get; set; }
        [CramField(6)]
        public decimal InvestorInterestDiscount { get; set; }
    }
}
