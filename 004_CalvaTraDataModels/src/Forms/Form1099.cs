/*
 * Amounts are nullable decimals, so null means no figure, not 0.
 */
namespace CalvaTra.DataModels.Forms
{
    public class Form1099
    {
        public string? Id { get; set; }
        public decimal? OtherIncome { get; set; }
        public decimal? Medical { get; set; }
    }
}
