/*
 * Repair order, detail and state records, each known only by a nullable string Id.
 */
namespace CalvaTra.DataModels.RepairOrders
{
    public class RepairOrder
    {
        public string? Id { get; set; }
    }

    public class RepairOrderDetail
    {
        public string? Id { get; set; }
    }

    public class RepairOrderState
    {
        public string? Id { get; set; }
    }
}
