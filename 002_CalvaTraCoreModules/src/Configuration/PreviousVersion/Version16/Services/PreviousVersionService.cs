/*
 * Moves legacy servers, companies and their OpenIddict applications from a version 16 database
 * into the current application database, then merges duplicate user authorizations in each
 * imported company's own database. Every entry point opens a fresh version 16 context through
 * GetVersion16Context, which throws when the old database is unreachable. The query methods return
 * IQueryable, so callers compose and run them. ImportLegacyServer creates the new server, imports
 * the companies tied to its number concurrently through ImportCompany, and removes the old server
 * only when none report failure. ImportCompany copies the company and its matching applications,
 * saves them, reloads configuration, removes the old company, and then calls
 * CleanUpUserAuthorizations.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels;
using CalvaTra.Core.Configuration.Database.Version16.Models;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Models;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Services;
using IdGen;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client;
using OpenIddict.EntityFrameworkCore.Models;
using CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Services.Models;
using Dapper;
using CalvaTra.Core.Lib.Extensions;
using Newtonsoft.Json;
using CalvaTra.DataModels.Users;
using System.Globalization;
using V16 = CalvaTra.Core.Configuration.Database.Version16;
using ApplicationModels = CalvaTra.Core.Configuration.Database.ApplicationModels;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Services;

public class PreviousVersionService
{
    /// <summary>
    /// Holds the connection settings for the version 16 context; ImportCompany also casts it to
    /// IConfigurationRoot to reload it.
    /// </summary>
    private readonly IConfiguration configuration;
    private readonly IDbContextFactory<ApplicationDbContext> contextFactory;
    private readonly ICompanyDbContextFactory companyDbContextFactory;
    private readonly ServerManagerService serverManagerService;
    /// <summary>
    /// Used first to delete old servers and companies, with a direct database delete as the
    /// fallback.
    /// </summary>
    private readonly V16Client v16Client;
    
    public PreviousVersionService(IConfiguration configuration
        ,IDbContextFactory<ApplicationDbContext> contextFactory
        ,ICompanyDbContextFactory companyDbContextFactory
        ,ServerManagerService serverManagerService
        ,V16Client client)
    {
        this.configuration = configuration;
        this.contextFactory = contextFactory;
        this.companyDbContextFactory = companyDbContextFactory;
        this.serverManagerService = serverManagerService;
        this.v16Client = client;
    }
    
    public bool HasPreviousVersion()
    {
        // Reports connectivity as a boolean instead of throwing as GetVersion16Context does.
        return new V16.ApplicationDbContext(configuration).Database.CanConnect();
    }
    
    public IQueryable<V16.Models.LegacyServer> LegacyServers()
    {
        // The context stays alive as the query source, so rows are fetched only when the caller
        // enumerates the result.
        V16.ApplicationDbContext v16Context = GetVersion16Context();
        return v16Context.LegacyServers;
    }
    
    public IQueryable<V16.Models.Company> Companies()
    {
        V16.ApplicationDbContext v16Context = GetVersion16Context();
        return v16Context.Companies;
    }

    public IQueryable<V16.Models.Company> UnlinkedCompanies()
    {
        V16.ApplicationDbContext v16Context = GetVersion16Context();
        
        // Left unexecuted so Contains becomes a subquery inside the same database query. For
        // example, a company with LegacyServerNumber 5 is returned when only servers 1 and 2
        // exist.
        var legacyServerNumbers = v16Context.LegacyServers.Select(l => l.Number);

        return v16Context.Companies.Where(c => !legacyServerNumbers.Contains(c.LegacyServerNumber));
    }
    
    public async Task<CompanyImportResult> ImportLegacyServer(string serverId)
    {
        V16.ApplicationDbContext v16Context = GetVersion16Context();

        // FindAsync looks up by primary key and yields null when no row matches.
        var oldServer = await v16Context.LegacyServers.FindAsync(serverId);

        if (oldServer == null)
        {
            return new CompanyImportResult { Success = false, Message = "Invalid server ID"};
        }
        
        // Keeps the original Added time but stamps Updated with the import time.
        ApplicationModels.LegacyServer newServer = new ApplicationModels.LegacyServer
        {
            Id = oldServer.Id,
            Added = oldServer.Added,
            Updated = DateTime.Now,
            Notes = oldServer.Notes,
            Name = oldServer.Name,
            Number = oldServer.Number,
            Application = oldServer.Application,
            Directory = oldServer.Directory,
            Dll = oldServer.Dll,
            Fmt = oldServer.Fmt,
            Par = oldServer.Par,
            Port = oldServer.Port,
            Startup = oldServer.Startup,
            Url = oldServer.Url,
            ShutdownTimeout = oldServer.ShutdownTimeout
        };

        // The server is created before any company is imported, and nothing below undoes it if a
        // company import fails.
        await this.serverManagerService.CreateAsync(newServer);

        var companies = 
            await v16Context.Companies.Where(c => c.LegacyServerNumber == oldServer.Number).ToArrayAsync();
        
        // Each ImportCompany call opens its own contexts, so the concurrent imports do not share a
        // DbContext. Each imported company receives the old server's number.
        var tasks = companies.Select(c => this.ImportCompany(c.Id, oldServer.Number)).ToArray();

        await Task.WhenAll(tasks);

        // The tasks have already finished after WhenAll, so reading Result does not block. An
        // exception inside any import propagates from WhenAll instead of being collected here. For
        // example, two missing companies give "Company to import not found, Company to import not
        // found".
        var errors = tasks.Select(t => t.Result).Where(t => !t.Success).ToList();

        if (errors.Any())
        {
            return new CompanyImportResult
            {
                Success = false,
                Message = string.Join(", ", errors.Select(e => e.Message))
            };
        }

        // If the client call throws for any reason, the row is removed directly through the
        // version 16 context instead.
        try
        {
            await this.v16Client.LegacyServerDelete.ExecuteAsync(oldServer.Id);
        }
        catch
        {
            v16Context.LegacyServers.Remove(oldServer);
            await v16Context.SaveChangesAsync();
        }
        
        return new CompanyImportResult { Success = true};
    }
    
    /// <summary>
    /// legacyServerNumber stays 0 when a company is imported on its own rather than through
    /// ImportLegacyServer.
    /// </summary>
    public async Task<CompanyImportResult> ImportCompany(string companyIdToImport, int legacyServerNumber = 0)
    {
        V16.ApplicationDbContext v16Context = GetVersion16Context();
        
        V16.Models.Company? oldCompany = await v16Context.Companies.FindAsync(companyIdToImport);

        if (oldCompany == null)
        {
            return new CompanyImportResult { Success = false, Message = "Company to import not found" };
        }

        // Added and Updated both receive this single timestamp.
        DateTime now = DateTime.Now;
        
        ApplicationModels.Company company = new ApplicationModels.Company
        {
            Id = oldCompany.Id,
            Number = oldCompany.Number,
            Name = oldCompany.Name,
            Notes = oldCompany.Notes,
            Added = now,
            Updated = now,
            ConnectionString = oldCompany.ConnectionString,
            GalaxyCompanyId = oldCompany.GalaxyCompanyId,
            FmtVersion = oldCompany.FmtVersion,
            ClientAppUrl = oldCompany.ClientAppUrl,
            PublicUrl = oldCompany.PublicUrl,
            LegacyServerNumber = legacyServerNumber
        };

        ApplicationDbContext dbContext = contextFactory.CreateDbContext();;

        dbContext.Companies.Add(company);

        // The applications are added to the same context before saving, so the company and its
        // applications persist in one SaveChangesAsync.
        await this.ImportOpenIdApplications(v16Context, dbContext, companyIdToImport);
        
        await dbContext.SaveChangesAsync();

        ((IConfigurationRoot)this.configuration).Reload();

        // The fallback SaveChangesAsync also persists any application removals that
        // ImportOpenIdApplications tracked on this context.
        try
        {
            await this.v16Client.CompanyDelete.ExecuteAsync(oldCompany.Id);
        }
        catch
        {
            v16Context.Companies.Remove(oldCompany);
            await v16Context.SaveChangesAsync();
        }
      
        // Passing the existing context means the user list is read from the database that was just
        // saved.
        await CleanUpUserAuthorizations(dbContext, company.Id);
        
        return new CompanyImportResult { Success = true};
    }

    /// <summary>
    /// Loads every application into memory and matches on raw text. Properties must contain
    /// "WebStoreId" and the company id somewhere, and a null Properties never matches. Removal only
    /// marks the entity; the change is written when this version 16 context is saved.
    /// </summary>
    private async Task ImportOpenIdApplications(V16.ApplicationDbContext v16, ApplicationDbContext dbContext, string companyId)
    {
        var applications = await v16.Applications.ToListAsync();

        foreach (var application in applications)
        {
            if (
                    (application.Properties?.Contains("WebStoreId") ?? false) 
                    && application.Properties.Contains(companyId) 
               )
            {
                OpenIddictEntityFrameworkCoreApplication newApplication = new OpenIddictEntityFrameworkCoreApplication
                {
                    Id = application.Id,
                    Permissions = application.Permissions,
                    Properties = application.Properties,
                    Requirements = application.Requirements,
                    ClientType = application.ClientType,
                    ConsentType = application.ConsentType,
                    ClientSecret = application.ClientSecret,
                    ClientId = application.ClientId,
                    RedirectUris = application.RedirectUris,
                    ConcurrencyToken = application.ConcurrencyToken,
                    DisplayNames = application.DisplayNames,
                    DisplayName = application.DisplayName,
                    PostLogoutRedirectUris = application.PostLogoutRedirectUris
                };

                dbContext.Applications.Add(newApplication);
                v16.Applications.Remove(application);
            }
        }
    }

    public Task<IEnumerable<string>> CleanUpUserAuthorizations(string companyId)
    {
        // A new application context is created for callers that do not already have one.
        return this.CleanUpUserAuthorizations(this.contextFactory.CreateDbContext(), companyId);
    }

    private async Task<IEnumerable<string>> CleanUpUserAuthorizations(ApplicationDbContext dbContext, string companyId)
    {
        // All user ids are loaded into memory and then sent as a list in the Contains filter
        // below.
        List<string> userIds = await dbContext.Users.Select(u => u.Id).ToListAsync();

        using CompanyDbContext context = this.companyDbContextFactory.CreateDbContextFromCompanyId(companyId, false);

        // Removes authorizations whose user no longer exists. It runs immediately and outside the
        // transaction started below.
        int deleteCount = await context.UserAuthorizations.Where(ua => !userIds.Contains(ua.UserId)).ExecuteDeleteAsync();
        
        // Dapper runs on the EF context's own connection, which must be opened explicitly.
        var connection = context.Database.GetDbConnection();

        await connection.OpenAsync();

        await using var transaction = await connection.BeginTransactionAsync();

        var authorizations = 
            await connection.QueryAsync<UserAuthorizationWithId>("select * from user_authorizations;");

        // Rows with a blank Id are ignored. Only users with more than one remaining row are
        // selected.
        var usersWithDuplicateAuthorization = 
            authorizations.Where(ua => !ua.Id.IsNullOrWhitespace()).GroupBy(ua => ua.User_Id)
            .Where(g => g.Count() > 1)
            .ToList();

        foreach (var grouping in usersWithDuplicateAuthorization)
        {
            List<string> policies = new List<string>();
            
            // The first row of each group is kept, and every other row in the group is deleted.
            UserAuthorizationWithId first = grouping.First();
            
            foreach (var ua in grouping)
            {
                if (first.Id != ua.Id)
                {
                    await connection.ExecuteAsync(
                        "delete from user_authorizations where id = @id",
                        new { id = ua.Id }
                    );
                }
                
                // Policies from all rows in the group, including the kept row, are gathered before
                // the merge.
                policies.AddRange(ua.PoliciesList);
            }

            // Writes the distinct merged policies into the kept row, with single quotes doubled
            // for the SQL literal and the time in invariant microsecond format. For example, rows
            // holding ["a","b"] and ["b","c"] become ["a","b","c"].
            await connection.ExecuteAsync(
                $"update user_authorizations \r\n" +
                $"set policies = '{JsonConvert.SerializeObject(policies.Distinct()).Replace("'", "''")}', \r\n" +
                $"    updated = '{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture)}'\r\n" + 
                $"where id = @id",
                new { id = first.Id }
            );
        }

        await transaction.CommitAsync();

        // Returns the ids of the users whose rows were merged.
        return usersWithDuplicateAuthorization.Select(u => u.Key);
    }

    internal V16.ApplicationDbContext GetVersion16Context()
    {
        // A new context is created on each call, and this method does not dispose it.
        V16.ApplicationDbContext v16Context = new V16.ApplicationDbContext(configuration);

        if (v16Context.Database.CanConnect() == false)
        {
            throw new Exception("Unable to connect to the version 16 database");
        }

        return v16Context;
    }
}
