/*
 * Parsed form of a signed license key: its identity, target machine, owner, backup relationship,
 * validity window, and the packages and companies that grant features. LicenseKeyService builds it
 * from token claims, and FeatureService reads it to decide feature access.
 */
namespace CalvaTra.Core.Modules.Configuration.Licensing.Models;

public class LicenseKey
{
    public Guid GalaxyId { get; set; }
    public string Contents { get; set; } = string.Empty;
    public string MachineId { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public LicenseOwner Owner { get; set; } = new();
    public bool IsBackup { get; set; }
    public string? BackupForName { get; set; }
    public string? BackupForMachineId { get; set; }
    public IReadOnlyList<Guid> BackupServerIds { get; set; }
    public DateTime Added { get; set; }
    public DateTime Expiration { get; set; }
    public bool IsExpired => this.Expiration <= DateTime.Now;
    public IReadOnlyList<LicensePackage> Packages { get; set; }
    public IReadOnlyList<LicenseCompany> Companies { get; set; }

    public Guid ServerId { get; set; }
}
