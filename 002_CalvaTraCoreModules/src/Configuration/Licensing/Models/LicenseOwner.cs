/*
 * An id and a name, which starts empty rather than null.
 */
namespace CalvaTra.Core.Modules.Configuration.Licensing.Models;

public class LicenseOwner
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
}
