/*
 * Carries a work order Id with its coordinates as nullable strings.
 */
namespace CalvaTra.Core.Modules.Sales.WorkOrders.Entities
{
    public class WorkOrderEntityDTO
    {
        public long Id { get; set; }
        public string? Lattitude { get; set; }
        public string? Longitude { get; set; }
    }
}
