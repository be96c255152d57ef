namespace CalvaTra.Core.Configuration.Database;

/// <summary>
/// Creates the company database context of the session's company, or of a company named by id.
/// </summary>
public interface ICompanyDbContextFactory
{
    CompanyDbContext CreateDbContext();

    /// <summary>
    /// multitenancy opens the context for long-running work, with the long command timeout.
    /// </summary>
    CompanyDbContext CreateDbContextFromCompanyId(string companyId, bool multitenancy = false);
}
