namespace CalvaTra.Core.Modules.Configuration.Licensing.Models;

/// <summary>
/// What licence keys are checked against: the licence server's public key (PEM), the audience the
/// keys are made for, and their issuer.
/// </summary>
public class LicensingConfig
{
    public string PublicKey { get; set; } = string.Empty;
    public string Audience { get; set; } = string.Empty;
    public string Issuer { get; set; } = string.Empty;
}
