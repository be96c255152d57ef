namespace CalvaTra.Core.Modules.Configuration.Search.Services;

/// <summary>
/// How many entries of one table wait in a company's search queue.
/// </summary>
public record SearchIndexQueueStat(string TableName, int Count);
