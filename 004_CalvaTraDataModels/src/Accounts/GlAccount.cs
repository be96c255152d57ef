/*
 * General-ledger account record, plus posted and view shapes that share its numeric id. Only
 * GlAccount carries further fields: a name, a class, a statement type and bank link identifiers.
 */
namespace CalvaTra.DataModels.Accounts
{
    public class GlAccount
    {
        public long Id { get; set; }
        public string? Name { get; set; }
        public string? AccountClassId { get; set; }
        public string? Statement1Type { get; set; }
        public string? BankAccessToken { get; set; }
        public string? BankAccountId { get; set; }
    }

    public class GlAccountPosted
    {
        public long Id { get; set; }
    }

    public class GlAccountView
    {
        public long Id { get; set; }
    }
}
