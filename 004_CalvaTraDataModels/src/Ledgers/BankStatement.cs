/*
 * A bank statement record known only by a long Id.
 */
namespace CalvaTra.DataModels.Ledgers
{
    public class BankStatement
    {
        public long Id { get; set; }
    }
}
