/*
 * Keeps an in-memory list of every company's non-null public URL. It is loaded at construction and
 * reloaded on demand, so that domain checks need no database call.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.OAuthServices;

public class CompanyDomainCache
{
    private readonly IDbContextFactory<ApplicationDbContext> factory;
    /// <summary>
    /// The whole list is swapped on each refresh and never changed in place, so volatile lets other
    /// threads see the newest complete list.
    /// </summary>
    private volatile List<string> domains;

    public CompanyDomainCache(IDbContextFactory<ApplicationDbContext> factory)
    {
        this.factory = factory;
        RefreshDomains();
    }

    public void RefreshDomains()
    {
        using var db = factory.CreateDbContext();
        domains = db.Companies
            .AsNoTracking()
            .Where(c => c.PublicUrl != null)
            .Select(c => c.PublicUrl!)
            .ToList();
    }

    /// <summary>
    /// Exact, case-sensitive match against the last loaded list.
    /// </summary>
    public bool Has(string domain) => domains.Contains(domain);
}
