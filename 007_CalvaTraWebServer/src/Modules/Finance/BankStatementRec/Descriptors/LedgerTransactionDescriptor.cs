/*
 * Registers LedgerTransaction as a GraphQL object type whose fields are inferred from the model;
 * only the schema description is set explicitly.
 */
using CalvaTra.Core.Modules.Finance.StatementReconciliation.Repositories.Models;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Finance.BankStatementRec.Descriptors
{
    public class LedgerTransactionDescriptor : ObjectType<LedgerTransaction>
    {
        protected override void Configure(IObjectTypeDescriptor<LedgerTransaction> descriptor)
        {
            descriptor.Description("Ledger transaction for a bank account.");
        }
    }
}
