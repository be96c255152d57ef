/*
 * Row shape for the pg_stat_activity query, with property names spelled to match its column names
 * for Dapper mapping.
 */
namespace CalvaTra.Core.Modules._Debug.Database.Models;

public class DbResult {
    /// <summary>
    /// Nullable because PostgreSQL reports no database or user for some background processes.
    /// </summary>
    public string? Datname { get; set; }

    public int Pid { get; set; }
    public string? Usename { get; set; }
    public string Application_Name { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
    public string Query { get; set; } = string.Empty;
    public string Backend_Type { get; set; } = string.Empty;
}

public record class DatabaseConnectionsState(string Name, int Qty);
