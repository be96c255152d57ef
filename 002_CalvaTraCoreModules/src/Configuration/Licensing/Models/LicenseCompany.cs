/*
 * One company listed in a license key, with its feature grants and allocated users.
 */
namespace CalvaTra.Core.Modules.Configuration.Licensing.Models;

public class LicenseCompany
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public List<LicenseCompanyFeature> Features { get; set; } = new();
    public int AllocatedUsers { get; set; }
}
