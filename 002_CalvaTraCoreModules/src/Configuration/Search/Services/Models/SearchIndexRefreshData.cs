using System.Collections.Generic;

namespace CalvaTra.Core.Modules.Configuration.Search.Services.Models
{
    /// <summary>
    /// One search queue entry to index: the company, the changed table, the action that changed it
    /// and the id of the changed row. EntityIds holds that id, for configurations that load several
    /// entities at once.
    /// </summary>
    public class SearchIndexRefreshData
    {
        public SearchIndexRefreshData(string companyId, string table, string action, string entityId)
        {
            CompanyId = companyId;
            Table = table;
            Action = action;
            EntityId = entityId;
            EntityIds = new List<string> { entityId };
        }

        public string CompanyId { get; set; }
        public string Table { get; set; }
        public string Action { get; set; }
        public string EntityId { get; set; }
        public List<string> EntityIds { get; set; }
    }
}
