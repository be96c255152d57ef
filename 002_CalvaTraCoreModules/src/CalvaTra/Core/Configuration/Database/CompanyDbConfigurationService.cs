/*
 * Builds Entity Framework Core options for a PostgreSQL database chosen per company. The session
 * overload turns session data into a connection-string name, looks that name up in configuration,
 * and passes the result to the string overload. The string overload adds spatial types, snake-case
 * naming, the migrations assembly and a replacement migrations differ.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Configuration;
using Npgsql.EntityFrameworkCore.PostgreSQL;

namespace CalvaTra.Core.Configuration.Database;

public class CompanyDbConfigurationService
{
    private readonly IConfiguration configuration;

    public CompanyDbConfigurationService(IConfiguration configuration)
    {
        this.configuration = configuration;
        // Every instance runs this before either Configure overload can be called.
        Initialization.EnsureMigrationsLoaded();
    }

    public void Configure(DbContextOptionsBuilder options, string connectionString)
    {
        // Check if the debugger is attached
        if (System.Diagnostics.Debugger.IsAttached)
        {
            // Under a debugger, generated SQL is written to the console at Debug level, and
            // parameter values are included.
            options.UseNpgsql(
                connectionString,
                x => x.UseNetTopologySuite()
                    .MigrationsAssembly("DataMigrations"))
                .UseSnakeCaseNamingConvention()
                .LogTo(Console.WriteLine, Microsoft.Extensions.Logging.LogLevel.Debug)
                .EnableSensitiveDataLogging()
                .EnableDetailedErrors();
        }
        else
        {
            options.UseNpgsql(
                connectionString,
                x => x.UseNetTopologySuite()
                    .MigrationsAssembly("DataMigrations"))
                .UseSnakeCaseNamingConvention()
                .EnableDetailedErrors();
        }

        // The project's differ adds the history-table triggers to migrations of this context. The
        // snapshot is not kept up to date, so a model that differs from it is logged, not thrown.
        options.ReplaceService<IMigrationsModelDiffer, Migrations.MigrationsModelDiffer>()
            .ConfigureWarnings(w => w.Log(RelationalEventId.PendingModelChangesWarning));
    }

    /// <summary>
    /// With no session, or one whose HasSession is false, the fixed local connection string below
    /// is used unchanged.
    /// </summary>
    public void Configure(DbContextOptionsBuilder options, Session.IABCSession session = null)
    {
        var connectionString = "Server=127.0.0.1;Port=4011;" +
                               "Database=company1_v16;User Id=postgres;" +
                               "Password=<password>;";

        if (session != null && session.HasSession)
        {
            var companyId = session.CompanyId;
            if (companyId == null)
            {
                // Example: CompanyId null, LegacyServerNumber 3 and CompanyNumber 12 give
                // "Company3-12"; if either part is null the id stays null.
                companyId = session.LegacyServerNumber != null && session.CompanyNumber != null
                    ? $"Company{session.LegacyServerNumber}-{session.CompanyNumber}"
                    : null;
            }
            // This rejects a missing id, and also an id from CompanyId that is empty or only
            // whitespace.
            if (string.IsNullOrWhiteSpace(companyId))
            {
                throw new ApplicationException("Invalid or missing CompanyId, LegacyServerNumber, or CompanyNumber in request.");
            }
            // The id is used as the key in the configuration's connection strings; an absent key
            // gives null and the exception below.
            connectionString = configuration.GetConnectionString(companyId);
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ApplicationException($"Invalid company ID {companyId}");
            }
        }
        Configure(options, connectionString);
    }
}
