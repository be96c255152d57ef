// ReSharper disable InconsistentNaming


namespace CalvaTra.Core.Lib.Database;

/// <summary>
/// Kept as const so the names can appear in attributes and other compile-time contexts.
/// </summary>
internal static class SchemaNames
{
    internal const string Core = "core";
    internal const string Search = "search";
    internal const string History = "history";
}
