namespace CalvaTra.Core.Modules.Configuration.Search.Services;

/// <summary>
/// An indexed entity: its table name as id and the name users see.
/// </summary>
public record SearchIndexEntity(string Id, string Name);
