/*
 * Entity types of the application database. Company, legacy server and device reuse the version 16
 * models unchanged. User adds a display name, an owning legacy server and navigations to its
 * claims and role links. UserRole gives Identity's user–role pair navigations to both sides, and
 * LicenseKey and ShortLink are plain records.
 */
namespace CalvaTra.Core.Configuration.Database.ApplicationModels;

using Microsoft.AspNetCore.Identity;
using V16 = CalvaTra.Core.Configuration.Database.Version16.Models;

/// <summary>
/// The application database keeps the previous version's company, legacy server and device records
/// as they were.
/// </summary>
public class Company : V16.Company
{
}

public class LegacyServer : V16.LegacyServer
{
}

public class Device : V16.Device
{
}

public class User : IdentityUser
{
    public string Name { get; set; }

    /// <summary>
    /// Defaults to 1 when a user is created without setting it.
    /// </summary>
    public int OwnedByLegacyServer { get; set; } = 1;

    public ICollection<IdentityUserClaim<string>> Claims { get; set; }
    public ICollection<UserRole> UserRoles { get; set; }
}

public class UserRole : IdentityUserRole<string>
{
    public User User { get; set; }
    public IdentityRole Role { get; set; }
}

public class LicenseKey
{
    public Guid Id { get; set; }
    public string Key { get; set; }
    public string MachineId { get; set; }
    public DateTime Expiration { get; set; }
    public DateTime Added { get; set; }
    public DateTime Updated { get; set; }
}

public class ShortLink
{
    public string Id { get; set; }
    public string Path { get; set; }
    public string Query { get; set; }
    public string CompanyId { get; set; }
    public DateTime? Expiration { get; set; }
}
