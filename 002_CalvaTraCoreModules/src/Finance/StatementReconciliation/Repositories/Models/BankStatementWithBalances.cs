/*
 * Carries a bank statement that is identified only by its numeric Id.
 */
namespace CalvaTra.Core.Modules.Finance.StatementReconciliation.Repositories.Models
{
    public class BankStatementWithBalances
    {
        public long Id { get; set; }
    }
}
