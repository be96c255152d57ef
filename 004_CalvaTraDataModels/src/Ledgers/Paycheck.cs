/*
 * A paycheck header with its lines and a posted record, keyed by long Id; each line names a
 * payroll category by string id. A line's Amount is stored, not computed here from HoursUnitsWage
 * and Rate.
 */
using System;

namespace CalvaTra.DataModels.Ledgers
{
    public class Paycheck
    {
        public long Id { get; set; }
        public DateTime? PeriodEndingDate { get; set; }
        public DateTime? Date { get; set; }
        public string? Type1 { get; set; }
        public string? EmployeeId { get; set; }
        public decimal CheckAmount { get; set; }
    }

    public class PaycheckDetail
    {
        public long Id { get; set; }
        public int LineNum { get; set; }
        public string? PayrollCategoryId { get; set; }
        public decimal HoursUnitsWage { get; set; }
        public decimal Rate { get; set; }
        public decimal Amount { get; set; }
    }

    public class PaycheckPosted
    {
        public long Id { get; set; }
    }
}
