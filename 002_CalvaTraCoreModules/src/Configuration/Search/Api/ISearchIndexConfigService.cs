using System.Collections.Generic;

namespace CalvaTra.Core.Modules.Configuration.Search.Api
{
    /// <summary>
    /// Describes how one entity is indexed for search: its indexable fields, its table, the child
    /// tables whose changes reindex it, and the name users see. An implementation loads its
    /// entities either one at a time (GetEntity, GetId) or several at once (GetEntities, GetIds,
    /// GetIdsFromEntities); SearchIndexRefresher calls whichever it declares.
    /// </summary>
    public interface ISearchIndexConfigService
    {
        Dictionary<string, FieldDefinition> FieldDefinitions { get; }

        string EntityTableName { get; }

        string[] EntityChildTables { get; }

        string EntityFriendlyName { get; }
    }
}
