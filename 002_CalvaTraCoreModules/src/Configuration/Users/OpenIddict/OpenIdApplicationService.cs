/*
 * Wraps OpenIddict's application manager for API clients and casts its untyped results to the
 * Entity Framework Core application model. Find, update and delete pass straight through to the
 * manager. Only creation adds anything: it stamps the owning company onto the client, under the
 * property that OpenIdScopeHelpers keeps apart from grants.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using OpenIddict.Abstractions;
using OpenIddict.EntityFrameworkCore.Models;

namespace CalvaTra.Core.Modules.Configuration.Users.OpenIddict;

/// <summary>
/// API clients of a company, kept by OpenIddict; each names its company in its "company"
/// property.
/// </summary>
public class OpenIdApplicationService
{
    private readonly IOpenIddictApplicationManager applicationManager;

    public OpenIdApplicationService(IOpenIddictApplicationManager applicationManager)
    {
        this.applicationManager = applicationManager;
    }

    public async Task<OpenIddictEntityFrameworkCoreApplication> CreateAsync(OpenIddictApplicationDescriptor descriptor, string companyId, CancellationToken cancellationToken = default)
    {
        // The company is written as the JSON object {"id": companyId} under the "company" key,
        // replacing any value the caller put there, before the manager stores the descriptor.
        descriptor.Properties[OpenIdScopeHelpers.CompanyProperty] = JsonSerializer.SerializeToElement(new Dictionary<string, string> { ["id"] = companyId });
        // The cast requires the manager to be backed by OpenIddict's Entity Framework Core store,
        // whose application type is the one returned here.
        return (OpenIddictEntityFrameworkCoreApplication)await applicationManager.CreateAsync(descriptor, cancellationToken);
    }

    public async Task<OpenIddictEntityFrameworkCoreApplication> FindByIdAsync(string id, CancellationToken cancellationToken = default)
    {
        // An unknown id gives null from the manager, and the cast passes that null on unchanged.
        return (OpenIddictEntityFrameworkCoreApplication)await applicationManager.FindByIdAsync(id, cancellationToken);
    }

    public async Task UpdateAsync(OpenIddictEntityFrameworkCoreApplication application, CancellationToken cancellationToken = default)
    {
        await applicationManager.UpdateAsync(application, cancellationToken);
    }

    public async Task DeleteAsync(OpenIddictEntityFrameworkCoreApplication application, CancellationToken cancellationToken = default)
    {
        await applicationManager.DeleteAsync(application, cancellationToken);
    }
}
