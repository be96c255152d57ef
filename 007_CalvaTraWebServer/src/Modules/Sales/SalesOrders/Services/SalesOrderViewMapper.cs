/*
 * Copies a SalesOrderView onto a SalesOrder entity field by field. It merges line items by id
 * instead of replacing them. Stored lines that match a view line are updated in place. View lines
 * without a match are appended as new lines. Stored lines with ids that the view drops are
 * removed. Every line's LineNum is reset to its index in the view, and the list is sorted by it.
 */
using CalvaTra.DataModels.SalesOrders;
using SolidMapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.Services
{
    public class SalesOrderViewMapper : IMapper<SalesOrderView, SalesOrder>
    {
        private readonly SalesOrderLineItemViewMapper lineItemMapper;

        public SalesOrderViewMapper(SalesOrderLineItemViewMapper lineItemMapper)
        {
            this.lineItemMapper = lineItemMapper;
        }

        /// <summary>
        /// Maps onto a new SalesOrder whose line list starts empty, so every view line is created
        /// as new with Added set.
        /// </summary>
        public SalesOrder Map(SalesOrderView source)
        {
            var target = new SalesOrder();
            Map(source, target);
            return target;
        }

        public SalesOrderView Map(SalesOrder source)
        {
            throw new NotImplementedException();
        }

        public void Map(SalesOrder source, SalesOrderView target)
        {
            throw new NotImplementedException();
        }

        public void Map(SalesOrderView source, SalesOrder target)
        {
            // Header fields are copied one by one, while LineItems is merged below.
            target.Id = source.Id;
            target.Num = source.Num;
            target.IsDraft = source.IsDraft;
            target.WebStoreId = source.WebStoreId;
            target.WebStoreOrderNumber = source.WebStoreOrderNumber;
            target.Date = source.Date;
            target.DeliveryDate = source.DeliveryDate;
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
            target.Added = source.Added;
            target.Updated = source.Updated;
            // This collects the ids of lines matched or created in this pass. Any stored line with
            // a non-empty id missing from it is removed afterwards.
            List<Guid> existing = new List<Guid>();
            // One timestamp is shared, so every line touched in a call gets the same Added or
            // Updated value.
            DateTime now = DateTime.Now;

            for (int i = 0; i < source.LineItems.Count; i++)
            {
                SalesOrderLineItemView sourceLi = source.LineItems[i];
                // Empty ids are excluded, so a view line without an id never matches a stored line
                // and always becomes a new one.
                SalesOrderLineItem targetLi = (from li in target.LineItems
                                               where li.Id != Guid.Empty &&
                                                   li.Id == sourceLi.Id
                                               select li).FirstOrDefault();

                if (targetLi == null)
                {
                    targetLi = new SalesOrderLineItem();
                    lineItemMapper.Map(sourceLi, targetLi);
                    // LineNum follows the view's order. For example, the third view line gets 2
                    // whether it is new or existing.
                    targetLi.LineNum = i;
                    targetLi.Added = now;
                    targetLi.Updated = now;
                    target.LineItems.Add(targetLi);
                    existing.Add(targetLi.Id);
                }
                else
                {
                    // If two view lines share a stored line's id, both map onto that one line, and
                    // it keeps the later index as its LineNum.
                    lineItemMapper.Map(sourceLi, targetLi);
                    targetLi.LineNum = i;
                    targetLi.Updated = now;
                    // Lines added in this call are recorded in the branch above, so the removal
                    // below keeps them.
                    existing.Add(targetLi.Id);
                }
            }

            // Drops stored lines the view no longer lists. Lines added above are recorded, so they
            // survive this whether or not their id is empty.
            target.LineItems.RemoveAll(li => li.Id != Guid.Empty &&
                !existing.Contains(li.Id));

            // New lines were appended at the end. For example, if stored lines A, B are replaced
            // by view lines B, D, then A is removed and B gets 0. D is appended with 1, and the
            // sort yields B, D.
            target.LineItems.Sort((x, y) => x.LineNum.CompareTo(y.LineNum));
        }
    }
}
