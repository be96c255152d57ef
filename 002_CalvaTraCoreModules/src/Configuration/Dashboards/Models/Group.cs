namespace CalvaTra.Core.Modules.Configuration.Dashboards.Models
{
    /// <summary>
    /// A group of dashboards; each dashboard names the group it belongs to.
    /// </summary>
    public class Group
    {
        public string Id { get; set; }
    }
}
