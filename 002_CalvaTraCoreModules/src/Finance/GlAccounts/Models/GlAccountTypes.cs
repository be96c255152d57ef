/*
 * Account type codes; the ledger hydrators test Statement1Type against the same "B" and "C"
 * literals.
 */
using CalvaTra.DataModels.Accounts;


namespace CalvaTra.Core.Modules.Finance.GlAccounts.Models;

public class GlAccountTypes
{
    public const string BankAccounts = "B";
    public const string CreditCard = "C";
    public const string Inventory = "H";
}
