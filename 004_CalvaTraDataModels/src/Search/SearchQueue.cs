/*
 * A queue entry pairing a table name and an action with an entity id.
 */
namespace CalvaTra.DataModels.Search
{
    public class SearchQueue
    {
        public string TableName { get; set; }
        public string Action { get; set; }
        public string EntityId { get; set; }
    }
}
