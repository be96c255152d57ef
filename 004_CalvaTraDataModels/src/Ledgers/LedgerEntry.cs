/*
 * Models a ledger entry as a header with detail lines, each line carrying debit and credit amounts
 * and optional GL account, department, job, payroll category and serial number links. The header's
 * CramTable names LedgerEntryDetail as its detail. The CramField indices run through both classes
 * as one sequence: header fields stay within 0 to 17, and detail fields continue from 18. Ids are
 * paired with navigation objects of the types they refer to, and LedgerEntryDetailBalance attaches
 * one balance figure to a detail line by its id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.BaseModels;
using CalvaTra.DataModels.Payments;

namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("h", Detail = typeof(LedgerEntryDetail))]
    public class LedgerEntry : BaseHistoryModel
    {
        [CramField(0)]
        public long Id { get; set; }
        /// <summary>
        /// Date and PayPeriodEnd have no CramField index, so the header's indices jump from 0 to 3
        /// around them.
        /// </summary>
        [Required]
        public DateOnly Date { get; set; }
        public DateOnly? PayPeriodEnd { get; set; }
        /// <summary>
        /// TransactionType starts as null! under [Required], so validation fails until it is
        /// assigned.
        /// </summary>
        [Required]
        [CramField(3)]
        public string TransactionType { get; set; } = null!;
        [CramField(4)]
        public string? SequenceId { get; set; }
        [CramField(5)]
        public string? CheckNumber { get; set; }
        [CramField(6)]
        public string? ExternalId { get; set; }
        [CramField(7)]
        public string? Status { get; set; }
        /// <summary>
        /// All four contact ids are nullable, so an entry may set any mix of vendor, customer,
        /// employee and name.
        /// </summary>
        [CramField(8)]
        public string? VendorId { get; set; }
        public Vendor? Vendor { get; set; }
        [CramField(9)]
        public string? CustomerId { get; set; }
        public Customer? Customer { get; set; }
        [CramField(10)]
        public string? EmployeeId { get; set; }
        public Employee? Employee { get; set; }
        [CramField(11)]
        public string? NameId { get; set; }
        public Name? Name { get; set; }
        [CramField(12)]
        public string? Memo { get; set; }
        [CramField(13)]
        public string? AddressName { get; set; }
        [CramField(14)]
        public string? Attention { get; set; }
        [CramField(15)]
        public string? StreetAddress { get; set; }
        [CramField(16, ForeignTable = typeof(ZipCode))]
        public string? ZipCodeId { get; set; }
        public ZipCode? ZipCode { get; set; }
        [CramField(17)]
        public string? ZipExt { get; set; }

        /// <summary>
        /// Details has no initializer, so it is null on a new entry until a list is assigned.
        /// </summary>
        public List<LedgerEntryDetail> Details { get; set; }
    }

    public class LedgerEntryDetail : BaseHistoryModel
    {
        /// <summary>
        /// The detail Id takes index 18, which continues the header's numbering instead of starting
        /// again at 0.
        /// </summary>
        [CramField(18)]
        public long Id { get; set; }
        [Required]
        public long LedgerEntryId { get; set; }
        public LedgerEntry LedgerEntry { get; set; } = null!;
        [Required]
        public int LineNum { get; set; }
        /// <summary>
        /// GlAccountId and DepartmentId are long? and have no CramField index.
        /// </summary>
        public long? GlAccountId { get; set; }
        public Accounts.GlAccount? GlAccount { get; set; }
        public long? DepartmentId { get; set; }
        public Accounts.Department? Department { get; set; }
        [CramField(21)]
        public string? LocationId { get; set; }
        [CramField(22, ForeignTable = typeof(Job))]
        public string? JobId { get; set; }
        public Job? Job { get; set; }
        [CramField(24, ForeignTable = typeof(Items.SerialNumber))]
        public string? SerialNumberId { get; set; }
        [CramField(25, ForeignTable = typeof(PayrollCategory))]
        public string? PayrollCategoryId { get; set; }
        public PayrollCategory? PayrollCategory { get; set; }
        /// <summary>
        /// [Required] cannot reject a non-nullable decimal, so 0 passes; a 250 debit line has
        /// DebitAmount 250 and CreditAmount 0.
        /// </summary>
        [Required]
        [CramField(26)]
        public decimal DebitAmount { get; set; }
        [Required]
        [CramField(27)]
        public decimal CreditAmount { get; set; }
        [CramField(28)]
        public decimal Quantity { get; set; }
        [CramField(29)]
        public string? Unit { get; set; }
        [CramField(30)]
        public decimal Price { get; set; }
        [CramField(31)]
        public string? Comment { get; set; }
        [CramField(32)]
        public string? Tags { get; set; }
        [CramField(33)]
        public string? ACHInfo { get; set; }
        public long? BillId { get; set; }
        public long? BankStatementId { get; set; }
        public BankStatement? BankStatement { get; set; }
        /// <summary>
        /// Balance is null unless a LedgerEntryDetailBalance is attached for this line.
        /// </summary>
        public LedgerEntryDetailBalance? Balance { get; set; }
        [Required]
        [CramField(35)]
        public bool IsInternal { get; set; }
    }

    /// <summary>
    /// Holds one balance figure keyed by LedgerEntryDetailId, which is the detail line's Id.
    /// </summary>
    public class LedgerEntryDetailBalance
    {
        public long LedgerEntryDetailId { get; set; }
        public decimal Balance { get; set; }
    }
}
