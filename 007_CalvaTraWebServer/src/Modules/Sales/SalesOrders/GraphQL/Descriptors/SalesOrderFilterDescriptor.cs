using CalvaTra.DataModels.SalesOrders;
using HotChocolate.Data.Filters;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Descriptors
{
    /// <summary>
    /// Sales orders are filtered on their own fields; their lines are not part of the filter.
    /// </summary>
    public class SalesOrderFilterDescriptor : FilterInputType<SalesOrderView>
    {
        protected override void Configure(IFilterInputTypeDescriptor<SalesOrderView> descriptor)
        {
            descriptor.Ignore(s => s.LineItems);
        }
    }
}
