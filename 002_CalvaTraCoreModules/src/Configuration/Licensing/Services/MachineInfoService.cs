/*
 * Supplies a hardware-derived machine identifier, built by DeviceIdBuilder from per-OS components,
 * along with the host name and the entry assembly's version. LicenseKeyService compares the
 * identifier with each stored key's MachineId to pick the current key.
 */
using DeviceId;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;

namespace CalvaTra.Core.Modules.Configuration.Licensing.Services;

public class MachineInfoService
{
    /// <summary>
    /// Evaluated once when the instance is constructed, so later calls return the same string for
    /// that instance.
    /// </summary>
    private readonly string machineId = new DeviceIdBuilder()
        .OnWindows(windows => windows
            .AddProcessorId()
            .AddMotherboardSerialNumber()
            .AddSystemDriveSerialNumber()
        )
        .OnLinux(linux => linux
            .AddMotherboardSerialNumber()
            .AddSystemDriveSerialNumber()
        )
        .OnMac(mac => mac
            .AddSystemDriveSerialNumber()
            .AddPlatformSerialNumber()
        )
        .ToString();

    public string GetMachineIdPublic() => machineId;

    public static string GetMachineName() => Environment.MachineName;

    private static string ComputeHash(string toHash)
    {
        var bytes = Encoding.UTF8.GetBytes(toHash);
        var hash = SHA256.Create().ComputeHash(bytes);
        return Convert.ToHexString(hash).ToLower();
    }

    public static string ServerVersion()
    {
        var version = Assembly.GetEntryAssembly().GetName().Version;
        return $"{version.Major}.{version.Minor}.{version.Build}";
    }
}
