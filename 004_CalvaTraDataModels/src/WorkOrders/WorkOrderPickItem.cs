/*
 * Reports one item's picked and ordered quantities for a work order; Fulfilled is a separate
 * stored flag, not derived from the two quantities.
 */
using System.ComponentModel.DataAnnotations;
using NetTopologySuite.Index.Bintree;
using CalvaTra.DataModels.BaseModels;

namespace CalvaTra.DataModels.WorkOrders
{
    public class WorkOrderPickItem
    {
        public long Id { get; set; }
        public string ItemId { get; set; }
        public decimal PickedQuantity { get; set; }
        public decimal OrderedQuantity { get; set; }
        public bool Fulfilled { get; set; }
    }
}
