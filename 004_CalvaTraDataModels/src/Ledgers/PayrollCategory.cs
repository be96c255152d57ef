/*
 * A payroll category with its rate lines and a posted record, keyed by string Id, the same type
 * that PaycheckDetail.PayrollCategoryId holds.
 */
namespace CalvaTra.DataModels.Ledgers
{
    public class PayrollCategory
    {
        public string? Id { get; set; }
        public string? Description { get; set; }
        public string? CheckStubDescription { get; set; }
        /// <summary>
        /// GlAccountId is a non-nullable long here, reading 0 when unset, unlike InvoiceDetail's
        /// nullable one.
        /// </summary>
        public long GlAccountId { get; set; }
        public string? PostLocationForHoursUnitWage { get; set; }
        public string? PostLocationForAmount { get; set; }
        public string? PostLocationForDeductHoursUnitWage { get; set; }
        public string? PostLocationforDateAndAmount { get; set; }
        public string? LaborType { get; set; }
        public string? Remark { get; set; }
        /// <summary>
        /// CalculationRoutineNumber and EstimatedCostPerUnit are held as text, so parse them before
        /// using them as numbers.
        /// </summary>
        public string? CalculationRoutineNumber { get; set; }
        public string? EstimatedCostPerUnit { get; set; }
        public decimal StateTaxCredit { get; set; }
        public decimal LaborBurdenPerHour { get; set; }
        public decimal LaborBurdenPercentOfWage { get; set; }
        public decimal DependentAmount { get; set; }
    }

    public class PayrollCategoryDetail
    {
        public string? Id { get; set; }
        public int LineNum { get; set; }
        /// <summary>
        /// Each line's three figures are stored independently; no tax is computed from them here.
        /// </summary>
        public decimal RatePercent { get; set; }
        public decimal OverAmount { get; set; }
        public decimal TaxAmount { get; set; }
    }

    public class PayrollCategoryPosted
    {
        public string? Id { get; set; }
    }
}
