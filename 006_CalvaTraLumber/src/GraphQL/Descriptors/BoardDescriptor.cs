/*
 * Hides Board's PurchaseOrder navigation from the GraphQL object type, leaving that field to the
 * data-loader extension.
 */
using CalvaTra.DataModels.Lumber;
using HotChocolate.Types;

namespace CalvaTra.Lumber.GraphQL.Descriptors
{
    public class BoardDescriptor : ObjectType<Board>
    {
        protected override void Configure(IObjectTypeDescriptor<Board> descriptor)
        {
            descriptor.Ignore(b => b.PurchaseOrder);
        }
    }
}
