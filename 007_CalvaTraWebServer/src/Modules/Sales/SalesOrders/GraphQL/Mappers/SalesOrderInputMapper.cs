using CalvaTra.DataModels.SalesOrders;
using CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Inputs;
using SolidMapper;
using System;
using System.Linq;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Mappers
{
    /// <summary>
    /// Copies a sales order input onto an order view; only the input-to-view direction is
    /// supported.
    /// </summary>
    public class SalesOrderInputMapper : IMapper<SalesOrderInputBase, SalesOrderView>
    {
        /// <summary>
        /// Returns a new view, filled by the overload below.
        /// </summary>
        public SalesOrderView Map(SalesOrderInputBase source)
        {
            var target = new SalesOrderView();
            Map(source, target);
            return target;
        }

        /// <summary>
        /// Every field is overwritten. Dates are kept in UTC, as the order's time zone columns
        /// take them.
        /// </summary>
        public void Map(SalesOrderInputBase source, SalesOrderView target)
        {
            // ToUniversalTime keeps the instant and moves the offset to zero, so 10:00 +02:00
            // becomes 08:00 +00:00. A null date stays null.
            target.Date = source.Date?.ToUniversalTime();
            target.WebStoreId = source.WebStoreId;
            target.WebStoreOrderNumber = source.WebStoreOrderNumber;
            target.DeliveryDate = source.DeliveryDate?.ToUniversalTime();
            target.BillToCustomerId = source.BillToCustomerId;
            target.BillToFirstName = source.BillToFirstName;
            target.BillToLastName = source.BillToLastName;
            target.BillToFullName = source.BillToFullName;
            target.BillToCompany = source.BillToCompany;
            target.BillToAddress1 = source.BillToAddress1;
            target.BillToAddress2 = source.BillToAddress2;
            target.BillToState = source.BillToState;
            target.BillToCity = source.BillToCity;
            target.BillToCountry = source.BillToCountry;
            target.BillToPostalCode = source.BillToPostalCode;
            target.BillToSetAsDefault = source.BillToSetAsDefault;
            target.ShipToNameId = source.ShipToNameId;
            target.ShipToFirstName = source.ShipToFirstName;
            target.ShipToLastName = source.ShipToLastName;
            target.ShipToFullName = source.ShipToFullName;
            target.ShipToCompany = source.ShipToCompany;
            target.ShipToAddress1 = source.ShipToAddress1;
            target.ShipToAddress2 = source.ShipToAddress2;
            target.ShipToState = source.ShipToState;
            target.ShipToCity = source.ShipToCity;
            target.ShipToCountry = source.ShipToCountry;
            target.ShipToPostalCode = source.ShipToPostalCode;
            target.ShipToSetAsDefault = source.ShipToSetAsDefault;
            target.TaxStatus = source.TaxStatus;
            target.ShipVia = source.ShipVia;
            target.CustomerPoNumber = source.CustomerPoNumber;
            target.Terms = source.Terms;
            target.Remark = source.Remark;
            // Because IsDraft defaults to true in the input, an input without it makes the view a
            // draft.
            target.IsDraft = source.IsDraft;
            // Builds a new list, so the view holds exactly the input's lines and no earlier ones.
            // source.LineItems must not be null, or Select throws. A line without an id gets
            // Guid.Empty.
            target.LineItems = source.LineItems.Select(li => new SalesOrderLineItemView
            {
                Id = li.Id ?? Guid.Empty,
                ItemId = li.ItemId,
                Description = li.Description,
                Ordered = li.Ordered,
                Shipped = li.Shipped,
                Unit = li.Unit,
                Price = li.Price,
                Amount = li.Amount
            }).ToList();
        }
    }
}
