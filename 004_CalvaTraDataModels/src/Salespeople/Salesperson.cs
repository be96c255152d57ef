/*
 * Maps salesperson records and their posted sales figures onto CRAM tables through CramTable and
 * CramField attributes, and adds a commission entry type and a search-terms type. Salesperson
 * carries 26 commission codes as flat properties, A through Z, alongside an unattributed
 * Commissions list of SalespersonCommission entries that refer back by SalespersonId.
 * SalespersonPosted is tagged with its own table name and holds month-to-date and prior-period
 * sales and cost plus several pointer strings.
 */
using CRAM;
using CalvaTra.DataModels.BaseModels;
using CalvaTra.DataModels.Commissions;
using CalvaTra.Extensions.DataModelExtensions;
using CalvaTra.Extensions.CramExtensions;
using CalvaTra.Extensions.StringExtensions;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace CalvaTra.DataModels.Salespeople
{
    [CramTable("S")]
    public class Salesperson
    {
        [CramField(0)]
        public string? Id { get; set; }

        [CramField(1)]
        public string? Name { get; set; }

        [CramField(2)]
        public string? DefaultCommissionCode { get; set; }

        [CramField(3)]
        public long CurrentJob { get; set; }

        [CramField(4)]
        public long PrimaryJob { get; set; }

        /// <summary>
        /// Phone, Extension, UserNumber and Custom are numbered 17–20 though declared before the
        /// commission codes; the numbers, not the declaration order, are what the attributes carry.
        /// </summary>
        [CramField(17)]
        public string? Phone { get; set; }

        [CramField(18)]
        public string? Extension { get; set; }

        [CramField(19)]
        public string? UserNumber { get; set; }

        [CramField(20)]
        public string? Custom { get; set; }
        
        /// <summary>
        /// CommissionCodeA through L take CramField 5–16, the gap between PrimaryJob and Phone; M
        /// through Z continue at 21–34 after Custom. With 0–34 all used, a new field needs 35 or
        /// above.
        /// </summary>
        [CramField(5)]
        public string? CommissionCodeA { get; set; }

        [CramField(6)]
        public string? CommissionCodeB { get; set; }

        [CramField(7)]
        public string? CommissionCodeC { get; set; }

        [CramField(8)]
        public string? CommissionCodeD { get; set; }

        [CramField(9)]
        public string? CommissionCodeE { get; set; }

        [CramField(10)]
        public string? CommissionCodeF { get; set; }

        [CramField(11)]
        public string? CommissionCodeG { get; set; }

        [CramField(12)]
        public string? CommissionCodeH { get; set; }

        [CramField(13)]
        public string? CommissionCodeI { get; set; }

        [CramField(14)]
        public string? CommissionCodeJ { get; set; }

        [CramField(15)]
        public string? CommissionCodeK { get; set; }

        [CramField(16)]
        public string? CommissionCodeL { get; set; }

        /// <summary>
        /// Numbering jumps from 16 to 21 here because 17–20 belong to the contact fields above.
        /// </summary>
        [CramField(21)]
        public string? CommissionCodeM { get; set; }

        [CramField(22)]
        public string? CommissionCodeN { get; set; }

        [CramField(23)]
        public string? CommissionCodeO { get; set; }

        [CramField(24)]
        public string? CommissionCodeP { get; set; }

        [CramField(25)]
        public string? CommissionCodeQ { get; set; }

        [CramField(26)]
        public string? CommissionCodeR { get; set; }

        [CramField(27)]
        public string? CommissionCodeS { get; set; }

        [CramField(28)]
        public string? CommissionCodeT { get; set; }

        [CramField(29)]
        public string? CommissionCodeU { get; set; }
        [CramField(30)]
        public string? CommissionCodeV { get; set; }
        [CramField(31)]
        public string? CommissionCodeW { get; set; }
        [CramField(32)]
        public string? CommissionCodeX { get; set; }
        [CramField(33)]
        public string? CommissionCodeY { get; set; }
        [CramField(34)]
        public string? CommissionCodeZ { get; set; }

        /// <summary>
        /// Has no CramField attribute, unlike the other properties, and is null until assigned
        /// rather than an empty list.
        /// </summary>
        public List<SalespersonCommission>? Commissions { get; set; }
    }
    /// <summary>
    /// Category and Rate are plain strings that start empty; Rate is not converted to a number in
    /// this class.
    /// </summary>
    public class SalespersonCommission
    {
        public Salesperson? Salesperson { get; set; }
        /// <summary>
        /// Holds the salesperson's id as a non-null string, whereas Salesperson.Id is nullable.
        /// </summary>
        public string SalespersonId { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        public string Rate { get; set; } = string.Empty;
    }
    [CramTable("!S")]
    public class SalespersonPosted
    {
        /// <summary>
        /// Id has no CramField attribute, so the numbered fields start at Date with 0.
        /// </summary>
        public string? Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        [CramField(1)]
        public decimal? MTDSales { get; set; }

        [CramField(2)]
        public decimal? PriorMONSales { get; set; }

        [CramField(3)]
        public decimal? PriorYTDSales { get; set; }

        [CramField(4)]
        public decimal? MTDCost { get; set; }

        [CramField(5)]
        public decimal? PriorMONCost { get; set; }

        [CramField(6)]
        public decimal? PriorYTDCost { get; set; }

        /// <summary>
        /// Field7 to Field9 are numbered decimal slots with no descriptive name.
        /// </summary>
        [CramField(7)]
        public decimal? Field7 { get; set; }

        [CramField(8)]
        public decimal? Field8 { get; set; }

        [CramField(9)]
        public decimal? Field9 { get; set; }

        /// <summary>
        /// The four pointer fields are single strings; this class gives them no structure or
        /// format.
        /// </summary>
        [CramField(10)]
        public string? InvoicePtrs { get; set; }

        [CramField(11)]
        public string? OrderPtrs { get; set; }

        [CramField(12)]
        public string? ClosePhoneLogPtrs { get; set; }

        [CramField(13)]
        public string? OpenPhoneLogPtrs { get; set; }
    }
    public class SalespersonSearchTerms : BaseSearchModel<string>
    {
        /// <summary>
        /// Declares nothing of its own beyond a parameterless constructor; everything else comes
        /// from BaseSearchModel&lt;string&gt;.
        /// </summary>
        public SalespersonSearchTerms() { }
    }
}
