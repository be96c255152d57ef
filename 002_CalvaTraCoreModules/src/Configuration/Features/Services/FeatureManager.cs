/*
 * Decides whether a licensed feature is enabled by reading the current license key. A feature in
 * any license package is on for every company; otherwise the company's stored Galaxy id is matched
 * against the key's per-company grants, whose expiry is compared with UTC time. It also reports
 * the key's backup flag and exposes the static feature catalog.
 */
using CalvaTra.API.Modules.Configuration.Features;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Configuration.Licensing.Services;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Features.Services;

public class FeatureManager : IFeatureManager
{
    private readonly LicenseKeyService licenseKeyService;
    private readonly ApplicationDbContext dbContext;
    private readonly IABCSession session;

    public FeatureManager(LicenseKeyService licenseKeyService, ApplicationDbContext dbContext, IABCSession session)
    {
        this.licenseKeyService = licenseKeyService;
        this.dbContext = dbContext;
        this.session = session;
    }

    /// <summary>
    /// Checks the feature for the company held by the current session.
    /// </summary>
    public Task<bool> IsEnabled(Feature feature)
    {
        return IsEnabled(feature, session.CompanyId);
    }

    /// <summary>
    /// A missing key disables every feature; after the package check, any step that cannot find its
    /// data returns false.
    /// </summary>
    public async Task<bool> IsEnabled(Feature feature, string? companyId)
    {
        var key = licenseKeyService.GetCurrentKey();
        if (key == null)
        {
            return false;
        }

        // if license includes feature for default company (no concrete company)
        if (key.Packages.Any(p => p.FeatureIds.Contains(feature.Id)))
        {
            return true;
        }

        if (companyId == null)
        {
            return false;
        }

        // check Galaxy license includes feature for concrete company
        var company = await dbContext.Companies.SingleOrDefaultAsync(c => c.Id == companyId);
        // An unknown company, or one without a Galaxy link, cannot receive per-company features.
        if (company?.GalaxyCompanyId == null)
        {
            return false;
        }

        // Compares the ToString text of the key's company id with the stored Galaxy id, so both
        // must use the same format; SingleOrDefault throws if the key lists that company twice.
        var licenseCompany = key.Companies.SingleOrDefault(c => c.Id.ToString() == company.GalaxyCompanyId);
        var feat = licenseCompany?.Features.FirstOrDefault(f => f.FeatureId == feature.Id);
        if (feat == null)
        {
            return false;
        }

        // An expiry equal to or later than the current UTC time keeps the feature on; no expiry
        // means no time limit.
        if (feat.Expiration != null)
        {
            return feat.Expiration >= DateTime.UtcNow;
        }

        return true;
    }

    public bool IsBackupServer()
    {
        var license = licenseKeyService.GetCurrentKey();
        // Without a key the server is not treated as a backup server.
        return license?.IsBackup ?? false;
    }

    public Feature? GetFeatureInfo(Guid feature)
    {
        return GetFeatureInfoList().FirstOrDefault(f => f.Id == feature);
    }

    public IEnumerable<Feature> GetFeatureInfoList()
    {
        return CalvaTra.API.Modules.Configuration.Features.Features.List();
    }
}
