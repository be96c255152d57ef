/*
 * Keeps Board's PurchaseOrder navigation out of the GraphQL sort input, so boards cannot be sorted
 * through it.
 */
using CalvaTra.DataModels.Lumber;
using HotChocolate.Data.Sorting;

namespace CalvaTra.Lumber.GraphQL.Descriptors
{
    public class BoardSortInputDescriptor : SortInputType<Board>
    {
        protected override void Configure(ISortInputTypeDescriptor<Board> descriptor)
        {
            descriptor.Ignore(b => b.PurchaseOrder);
        }
    }
}
