/*
 * Identity user extended with an owning legacy server number, an optional default company, and
 * claim and role-link collections whose relationships ApplicationDbContext configures.
 */
namespace CalvaTra.Core.Configuration.Database.Version16.Models;

using Microsoft.AspNetCore.Identity;

public class User : IdentityUser
{
    public int OwnedByLegacyServer { get; set; } = 1;
    public User(){ }
    
    public User(string userName) : base(userName) { }
    
    public Company? DefaultCompany { get; set; }
    public string? DefaultCompanyId { get; set; }
    
    public ICollection<IdentityUserClaim<string>> Claims { get; set; }
    public ICollection<UserRole> UserRoles { get; set; }
}
