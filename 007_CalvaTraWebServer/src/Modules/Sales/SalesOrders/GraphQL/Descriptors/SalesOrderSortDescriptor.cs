using CalvaTra.DataModels.SalesOrders;
using HotChocolate.Data.Sorting;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Descriptors
{
    /// <summary>
    /// Sales orders are sorted on their own fields; their lines are not sortable.
    /// </summary>
    public class SalesOrderSortDescriptor : SortInputType<SalesOrderView>
    {
        protected override void Configure(ISortInputTypeDescriptor<SalesOrderView> descriptor)
        {
            descriptor.Ignore(s => s.LineItems);
        }
    }
}
