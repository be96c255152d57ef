/*
 * User–role link row with navigations to both its user and its role.
 */
namespace CalvaTra.Core.Configuration.Database.Version16.Models;

using Microsoft.AspNetCore.Identity;

public class UserRole: IdentityUserRole<string>
{
    public User User { get; set; }
    public IdentityRole Role { get; set; }
}
