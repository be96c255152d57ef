/*
 * A named package listing feature ids; the list starts empty, not null.
 */
namespace CalvaTra.Core.Modules.Configuration.Licensing.Models;

public class LicensePackage
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public List<Guid> FeatureIds { get; set; } = new();
}
