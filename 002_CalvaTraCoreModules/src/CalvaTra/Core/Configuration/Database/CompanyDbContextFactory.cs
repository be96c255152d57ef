/*
 * Builds company database contexts in two ways. CreateDbContext has the configuration service fill
 * in the options from the current session, while CreateDbContextFromCompanyId takes the connection
 * string stored under the company id in the application configuration. The factory is registered
 * per scope, so the session it holds is that of the request or job using it.
 */
using CalvaTra.Core.Configuration.Session;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Configuration.Database;

public class CompanyDbContextFactory : ICompanyDbContextFactory, IDbContextFactory<CompanyDbContext>
{
    private readonly CompanyDbConfigurationService configurationService;
    private readonly IABCSession session;
    private readonly IConfiguration configuration;

    public CompanyDbContextFactory(CompanyDbConfigurationService configurationService, IABCSession session, IConfiguration configuration)
    {
        this.configurationService = configurationService;
        this.session = session;
        this.configuration = configuration;
    }

    public CompanyDbContext CreateDbContext()
    {
        var options = new DbContextOptionsBuilder<CompanyDbContext>();
        configurationService.Configure(options, session);
        return new CompanyDbContext(options.Options);
    }

    public CompanyDbContext CreateDbContextFromCompanyId(string companyId, bool multitenancy = false)
    {
        var connectionString = configuration.GetConnectionString(companyId);
        // A company id with no connection string, or an empty or blank one, fails here rather than
        // when the context first connects.
        if (string.IsNullOrWhiteSpace(connectionString))
        {
            throw new ApplicationException($"Invalid company ID {companyId}");
        }
        var options = new DbContextOptionsBuilder<CompanyDbContext>();
        configurationService.Configure(options, connectionString);
        return new CompanyDbContext(options.Options, multitenancy);
    }
}
