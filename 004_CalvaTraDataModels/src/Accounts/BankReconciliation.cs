/*
 * Bank reconciliation records and their posted form, each identified only by a string id.
 */
namespace CalvaTra.DataModels.Accounts
{
    public class BankReconciliation
    {
        public string Id { get; set; }
    }

    public class BankReconciliationPosted
    {
        public string Id { get; set; }
    }
}
