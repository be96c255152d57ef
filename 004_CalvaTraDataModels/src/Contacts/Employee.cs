/*
 * Employee record with identity, contact and address fields, several dates, withholding settings
 * for federal, state, other state, local and two other slots, seven numbered deduction or earning
 * slots, exemption flags, and timecard tracking. The file also holds a numbered detail line type,
 * additional-info and posted records identified by id, and a string-keyed search model.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.BaseModels;

namespace CalvaTra.DataModels.Contacts
{
    public class Employee
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Attention { get; set; }
        public string? StreetAddress { get; set; }
        public string? ZipCodeId { get; set; }
        public ZipCode? ZipCode { get; set; }
        public string? ZipExt { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Ss { get; set; }
        public string? MaritalStatus { get; set; }
        public string? PayFrequency { get; set; }
        /// <summary>
        /// FedDependents is a non-nullable long, so an unset count reads 0.
        /// </summary>
        public long FedDependents { get; set; }
        public decimal StateCredit { get; set; }
        /// <summary>
        /// All five employee dates are nullable, so an unset date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public DateTime? HireDate { get; set; }
        public DateTime? TerminationDate { get; set; }
        public DateTime? ReviewDate { get; set; }
        public DateTime? LastRaiseDate { get; set; }
        /// <summary>
        /// Each withholding group pairs an id or code string with a decimal extra amount and an
        /// exempt flag. The exempt flags are strings, not booleans.
        /// </summary>
        public decimal ExtraFedWh { get; set; }
        public string? FedWhExempt { get; set; }
        public string? StateId { get; set; }
        public decimal ExtraStateWh { get; set; }
        public string? StateExempt { get; set; }
        public string? OtherStateId { get; set; }
        public decimal ExtraOtherStateWh { get; set; }
        public string? OtherStateExempt { get; set; }
        public string? LocalWhId { get; set; }
        public decimal ExtraLocalWh { get; set; }
        public string? LocalWhExempt { get; set; }
        public string? OtherWh1 { get; set; }
        public decimal ExtraOtherWh1 { get; set; }
        public string? OtherWhExempt1 { get; set; }
        public string? OtherWh2 { get; set; }
        public decimal ExtraOtherWh2 { get; set; }
        public string? OtherWhExempt2 { get; set; }
        /// <summary>
        /// Seven slots each hold a code string plus PayDedAmt and TotalToDeduct decimals. Slots 3
        /// and 4 name their code PayEarn instead of DedEarn, so code that walks the slots by
        /// property name has to accept both prefixes.
        /// </summary>
        public string? DedEarn1 { get; set; }
        public decimal PayDedAmt1 { get; set; }
        public decimal TotalToDeduct1 { get; set; }
        public string? DedEarn2 { get; set; }
        public decimal PayDedAmt2 { get; set; }
        public decimal TotalToDeduct2 { get; set; }
        public string? PayEarn3 { get; set; }
        public decimal PayDedAmt3 { get; set; }
        public decimal TotalToDeduct3 { get; set; }
        public string? PayEarn4 { get; set; }
        public decimal PayDedAmt4 { get; set; }
        public decimal TotalToDeduct4 { get; set; }
        public string? DedEarn5 { get; set; }
        public decimal PayDedAmt5 { get; set; }
        public decimal TotalToDeduct5 { get; set; }
        public string? DedEarn6 { get; set; }
        public decimal PayDedAmt6 { get; set; }
        public decimal TotalToDeduct6 { get; set; }
        public string? DedEarn7 { get; set; }
        public decimal PayDedAmt7 { get; set; }
        public decimal TotalToDeduct7 { get; set; }
        /// <summary>
        /// DeductOnce1 and DeductOnce2 are option strings, not booleans.
        /// </summary>
        public string? DeductOnce1 { get; set; }
        public string? DeductOnce2 { get; set; }
        /// <summary>
        /// FicaExempt, FutaExempt and SuiExempt are likewise plain strings.
        /// </summary>
        public string? FicaExempt { get; set; }
        public string? FutaExempt { get; set; }
        public string? SuiExempt { get; set; }
        public decimal Insurance { get; set; }
        public string? Classification { get; set; }
        public string? OtherStatus { get; set; }
        public string? FederalStatus { get; set; }
        public string? PensionPlan { get; set; }
        public string? OtherDependents { get; set; }
        public string? TimeClock { get; set; }
        public string? Note { get; set; }
        public string? DriversLicenseId { get; set; }
        public decimal FederalWageAdjustment { get; set; }
        public decimal FringeBenefits { get; set; }
        public string? WorkmanCompId { get; set; }
        public string? AutomaticVacation { get; set; }
        public string? AutomaticOverTime { get; set; }
        public string? BreakItemId { get; set; }
        public string? Custom1 { get; set; }
        public string? Custom2 { get; set; }
        /// <summary>
        /// LastTimeCardPaidDate is nullable, while NextTimeCardToPayId is a non-nullable long that
        /// reads 0 when unset.
        /// </summary>
        public DateTime? LastTimeCardPaidDate { get; set; }
        public long NextTimeCardToPayId { get; set; }
        /// <summary>
        /// The list has no initializer, so a new Employee has null Locations until one is assigned.
        /// </summary>
        public List<Location> Locations { get; set; }
    }

    /// <summary>
    /// A numbered detail line carrying a deduction or earning id, its decimal amount, and an
    /// optional additional-info id held as a plain string.
    /// </summary>
    public class EmployeeDetail
    {
        public string? Id { get; set; }
        public int LineNum { get; set; }
        public string? DeductionEarningId { get; set; }
        public decimal AmountOfEarningDeduction { get; set; }
        public string? AdditionalInfoId { get; set; }
    }

    public class EmployeeAdditionalInfo
    {
        public string? Id { get; set; }
    }

    /// <summary>
    /// The posted form of an employee carries only an id.
    /// </summary>
    public class EmployeePosted
    {
        public string? Id { get; set; }
    }

    public class EmployeeSearchTerms : BaseSearchModel<string>
    {
    }
}
