using System.Collections.Generic;

namespace CalvaTra.Core.Modules.Configuration.Search.Configuration
{
    /// <summary>
    /// The fields indexed for an entity, and for each child field the fields indexed of its child
    /// entities.
    /// </summary>
    public class SearchConfig
    {
        public List<string> Fields { get; set; } = new List<string>();
        public Dictionary<string, SearchConfig> Children { get; set; } = new Dictionary<string, SearchConfig>();
    }
}
