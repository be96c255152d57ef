/*
 * Extends a work order with a Fulfilled flag and its detail views; Details starts as an empty
 * list, so a new view can be iterated without a null check.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.SalesOrders;
using System.Text.Json;
using CalvaTra.DataModels.Contacts;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.DataModels.WorkOrders
{
    public class WorkOrderView : WorkOrder
    {
        public bool Fulfilled { get; set; }
        public List<WorkOrderDetailView> Details { get; set; } = new List<WorkOrderDetailView>();
    }
}
