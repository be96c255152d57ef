/*
 * Deposit records keyed by long Id, with DepositDetail adding an int LineNum. DepositView carries
 * every field as a string, amounts and Is flags included, so parse them before arithmetic or
 * tests.
 */
namespace CalvaTra.DataModels.Deposits
{
    public class Deposit
    {
        public long Id { get; set; }
    }

    public class DepositDetail
    {
        public long Id { get; set; }
        public int LineNum { get; set; }
    }

    public class DepositView
    {
        public long Id { get; set; }
        public string? Name { get; set; }
        public string? Remark { get; set; }
        public string? Location { get; set; }
        public string? Operator { get; set; }
        public string? PayTypeId { get; set; }
        public string? TransactionId { get; set; }
        public string? AmountTendered { get; set; }
        public string? IsDepositTotal { get; set; }
        public string? IsBatchCreditCards { get; set; }
    }
}
