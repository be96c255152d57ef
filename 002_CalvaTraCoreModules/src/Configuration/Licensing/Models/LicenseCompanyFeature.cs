/*
 * One feature granted to a license company, with an optional expiration.
 */
namespace CalvaTra.Core.Modules.Configuration.Licensing.Models;

public class LicenseCompanyFeature
{
    public Guid FeatureId { get; set; }
    public DateTime? Expiration { get; set; }
}
