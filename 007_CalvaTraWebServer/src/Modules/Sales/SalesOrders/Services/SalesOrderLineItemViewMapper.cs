using CalvaTra.DataModels.SalesOrders;
using SolidMapper;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.Services
{
    /// <summary>
    /// Copies a line of an order view onto a stored line. The id, the order and the line number
    /// are left to the order mapper.
    /// </summary>
    public class SalesOrderLineItemViewMapper : IMapper<SalesOrderLineItemView, SalesOrderLineItem>
    {
        public void Map(SalesOrderLineItemView source, SalesOrderLineItem target)
        {
            target.ItemId = source.ItemId;
            target.Description = source.Description;
            target.Ordered = source.Ordered;
            target.Shipped = source.Shipped;
            target.Unit = source.Unit;
            target.Price = source.Price;
            target.Amount = source.Amount;
        }
    }
}
