/*
 * Summarises database connection rows by grouping them by state and by database name, and also
 * exposes the raw rows sorted by database.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalvaTra.Core.Modules._Debug.Database.Models;

/// <summary>
///     Contains informations about the database connections existing on a given database.
/// </summary>
public class DatabaseInfoResult
{
    private readonly List<DbResult> results;

    internal DatabaseInfoResult(IEnumerable<DbResult> results)
    {
        this.results = results.ToList();
    }

    /// <summary>
    /// Counts rows per State; an empty state is labelled "n/a".
    /// </summary>
    public IEnumerable<DatabaseConnectionsState> ConnectionsStates => from r in results group r by r.State into g select new DatabaseConnectionsState(g.Key == string.Empty ? "n/a" : g.Key, g.Count());

    /// <summary>
    /// Counts rows per database, ordered by name; a null name is labelled "n/a".
    /// </summary>
    public IEnumerable<DatabaseConnectionsState> ConnectionsByDb => from r in results group r by r.Datname into g orderby g.Key select new DatabaseConnectionsState(g.Key ?? "n/a", g.Count());

    public List<DbResult> RawConnectionInfo => results.OrderBy(r => r.Datname).ToList();
}
