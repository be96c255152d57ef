namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// A node of the scheduler's tree: a rental group, or an item under the group of its stock
    /// code with the status of its last log.
    /// </summary>
    public class TreeViewRepsonse
    {
        public string? Id { get; set; }
        public string? ParentId { get; set; }
        public string? ItemId { get; set; }
        public string? Name { get; set; }
        public int Status { get; set; }
        public bool HasChildren { get; set; }
    }
}
