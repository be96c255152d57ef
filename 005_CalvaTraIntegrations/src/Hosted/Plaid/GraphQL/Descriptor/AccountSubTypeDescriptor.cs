/*
 * Exposes the Plaid AccountSubtype enum as the GraphQL enum PlaidAccountSubtype. It gives the X529
 * member an explicit name, which overrides HotChocolate's default value naming for that one
 * member.
 */
using Going.Plaid.Entity;
using HotChocolate.Types;

namespace CalvaTra.Integrations.Hosted.Plaid.GraphQL.Descriptor
{
    public class AccountSubTypeDescriptor : EnumType<AccountSubtype>
    {
        protected override void Configure(IEnumTypeDescriptor<AccountSubtype> descriptor)
        {
            descriptor.Name("PlaidAccountSubtype");
            descriptor.Value(AccountSubtype.X529).Name("X529")
                .Description("Renamed with an 'x' in front to resolve JS naming issues.");
        }
    }
}
