/*
 * Keeps Board's PurchaseOrder navigation out of the GraphQL filter input, so boards cannot be
 * filtered through it.
 */
using CalvaTra.DataModels.Lumber;
using HotChocolate.Data.Filters;

namespace CalvaTra.Lumber.GraphQL.Descriptors
{
    public class BoardFilterInputDescriptor : FilterInputType<Board>
    {
        protected override void Configure(IFilterInputTypeDescriptor<Board> descriptor)
        {
            descriptor.Ignore(b => b.PurchaseOrder);
        }
    }
}
