using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Configuration.Database.AppConfiguration;

/// <summary>
/// Adds each company's connection string from the application database as
/// "ConnectionStrings:{companyId}", and as "ConnectionStrings:Company{legacyServerNumber}-{number}"
/// for requests of a legacy server, which name the company by its numbers.
/// </summary>
internal class DbConfigurationSource : IConfigurationSource
{
    private readonly IConfiguration configuration;

    public DbConfigurationSource(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public IConfigurationProvider Build(IConfigurationBuilder builder) => new DbConfigurationProvider(configuration);
}

internal class DbConfigurationProvider : ConfigurationProvider
{
    private readonly IConfiguration configuration;

    public DbConfigurationProvider(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// Runs at start-up and on every configuration reload. Before the application database exists
    /// there are no companies, and nothing is added.
    /// </summary>
    public override void Load()
    {
        var data = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        try
        {
            using var context = new ApplicationDbContext(configuration);
            foreach (var company in context.Companies.AsNoTracking().Where(c => c.ConnectionString != null).ToList())
            {
                data[$"ConnectionStrings:{company.Id}"] = company.ConnectionString;
                data[$"ConnectionStrings:Company{company.LegacyServerNumber}-{company.Number}"] = company.ConnectionString;
            }
        }
        catch (Exception e) when (e is Npgsql.NpgsqlException or InvalidOperationException)
        {
        }
        Data = data;
    }
}
