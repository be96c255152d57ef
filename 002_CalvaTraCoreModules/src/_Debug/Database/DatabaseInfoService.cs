/*
 * Reads live PostgreSQL diagnostics: current sessions from pg_stat_activity and two connection
 * limits from pg_settings. Each method creates a new EF Core context from the factory, takes its
 * underlying connection and runs raw SQL through Dapper.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules._Debug.Database.Models;
using Dapper;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules._Debug.Database;

public class DatabaseInfoService {
    private readonly IDbContextFactory<ApplicationDbContext> factory;

    public DatabaseInfoService(IDbContextFactory<ApplicationDbContext> factory) {
        this.factory = factory;
    }

    public DatabaseInfoResult GetDatabaseInfo() {
        // Dapper maps each returned column to the DbResult property of the same name,
        // case-insensitively, so application_name fills Application_Name.
        return new DatabaseInfoResult(factory.CreateDbContext().Database.GetDbConnection().Query<DbResult>(
                @"select datname, pid, usename, application_name, state, query, backend_type from pg_stat_activity"));
    }

    /// <summary>
    /// The $$...$$ text is a PostgreSQL dollar-quoted literal, avoiding nested single quotes.
    /// QuerySingle throws unless exactly one row comes back.
    /// </summary>
    public int SuperuserReservedConnections() => factory.CreateDbContext().Database.GetDbConnection().QuerySingle<int>(
        @"select setting::int from pg_settings where name=$$superuser_reserved_connections$$");
    public int MaxConnections() => factory.CreateDbContext().Database.GetDbConnection().QuerySingle<int>(
        @"select setting::int from pg_settings where name=$$max_connections$$");
}
