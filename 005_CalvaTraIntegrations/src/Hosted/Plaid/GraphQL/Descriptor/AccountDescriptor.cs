/*
 * Exposes the Going.Plaid Account entity as a HotChocolate GraphQL object type named PlaidAccount,
 * with its fields left to default binding.
 */
using Going.Plaid.Entity;
using HotChocolate.Types;

namespace CalvaTra.Integrations.Hosted.Plaid.GraphQL.Descriptor
{
    public class AccountDescriptor: ObjectType<Account>
    {
        protected override void Configure(IObjectTypeDescriptor<Account> descriptor)
        {
            descriptor.Name("PlaidAccount");
        }
    }
}
