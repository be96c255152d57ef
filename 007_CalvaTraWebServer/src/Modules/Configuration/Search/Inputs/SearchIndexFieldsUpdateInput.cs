using System.Collections.Generic;

namespace CalvaTra.WebServer.Modules.Configuration.Search.Inputs
{
    /// <summary>
    /// The fields to index for an entity of a company, each given by its dotted path (e.g.
    /// "customer.name").
    /// </summary>
    public class SearchIndexFieldsUpdateInput
    {
        public string CompanyId { get; set; }
        public string EntityId { get; set; }
        public List<string> Fields { get; set; } = new List<string>();
    }
}
