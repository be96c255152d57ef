using CalvaTra.Core.Modules.Configuration.Licensing.Models;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Licensing.Services;

/// <summary>
/// Gives the licensing details from the "Licensing" settings. Without a public key no licence key
/// can be validated, so the server stays unlicensed.
/// </summary>
public class PublicKeyService
{
    private readonly IConfiguration configuration;

    public PublicKeyService(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public LicensingConfig GetLicensingDetails()
        => configuration.GetSection("Licensing").Get<LicensingConfig>() ?? new LicensingConfig();
}
