/*
 * Extends a work order line with a Fulfilled flag that is stored rather than computed here.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using CalvaTra.DataModels.BaseModels;

namespace CalvaTra.DataModels.WorkOrders
{
    public class WorkOrderDetailView : WorkOrderDetail
    {
        public bool Fulfilled { get; set; }
    }
}
