/*
 * Answers feature-access questions against the current license key from LicenseKeyService. A
 * feature is granted if any package in the key lists it, whatever the company. Otherwise, when a
 * company id is supplied, the grant comes from that company's entry in the key, found through the
 * company's GalaxyCompanyId in the database.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Licensing.Services;

public class FeatureService
{
    private readonly LicenseKeyService licenseKeyService;
    private readonly ApplicationDbContext dbContext;

    public FeatureService(
        LicenseKeyService licenseKeyService,
        ApplicationDbContext dbContext
    )
    {
        this.licenseKeyService = licenseKeyService;
        this.dbContext = dbContext;
    }

    public bool IsBackupServer()
    {
        var key = licenseKeyService.GetCurrentKey();
        var result = key?.IsBackup ?? false;

        return result;
    }

    public async Task<bool> HasFeature(Guid featureId, string? companyId = null)
    {
        var license = this.licenseKeyService.GetCurrentKey();

        if (license is null)
        {
            return false;
        }

        var hasFeature = license.Packages.Any(
            p => p.FeatureIds.Contains(featureId)
        );

        if (hasFeature)
        {
            return true;
         }

        if (companyId is null)
        {
            return false;
        }

        var company = await this.dbContext.Companies
            .SingleOrDefaultAsync(c => c.Id == companyId);

        if (company?.GalaxyCompanyId is null)
        {
            return false;
        }

        // The license side holds a Guid, so the match compares its default ToString() form
        // (lowercase, hyphenated) with the stored string, and the stored value must use that exact
        // format.
        var licenseCompany = license.Companies
            .SingleOrDefault(
                c => c.Id.ToString() == company.GalaxyCompanyId
            );

        return licenseCompany is not null && licenseCompany.Features
            .Any(f => f.FeatureId == featureId);
    }
}
