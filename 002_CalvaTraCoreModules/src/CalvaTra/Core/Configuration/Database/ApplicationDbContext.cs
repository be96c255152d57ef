namespace CalvaTra.Core.Configuration.Database;

using ApplicationModels;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Configuration;
using OpenIddict.EntityFrameworkCore.Models;

/// <summary>
/// The application database (connection string "DefaultConnection"): users, OpenID clients,
/// companies, legacy servers, devices, licence keys and short links.
/// </summary>
public class ApplicationDbContext : IdentityDbContext<User, IdentityRole, string, IdentityUserClaim<string>, UserRole, IdentityUserLogin<string>, IdentityRoleClaim<string>, IdentityUserToken<string>>
{
    private readonly IConfiguration configuration;

    /// <summary>
    /// Options come from configuration here, not from injected options. The context therefore needs
    /// an IConfiguration that holds a "DefaultConnection" string.
    /// </summary>
    public ApplicationDbContext(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Snake case maps GalaxyCompanyId to galaxy_company_id. Pending model changes are only
        // logged rather than raised as an error.
        optionsBuilder
            .UseNpgsql(configuration.GetConnectionString("DefaultConnection"))
            .UseSnakeCaseNamingConvention()
            .ConfigureWarnings(w => w.Log(RelationalEventId.PendingModelChangesWarning))
            .UseOpenIddict();
    }

    /// <summary>
    /// Times are stored as written, without time zone.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Applies to every DateTime property. The ShortLink expiration column overrides it in
        // OnModelCreating.
        configurationBuilder.Properties<DateTime>().HaveColumnType("timestamp without time zone");
    }

    public DbSet<LegacyServer> LegacyServers => Set<LegacyServer>();
    public DbSet<Company> Companies => Set<Company>();
    public DbSet<Device> Devices => Set<Device>();
    public DbSet<LicenseKey> Keys => Set<LicenseKey>();
    public DbSet<ShortLink> ShortLinks => Set<ShortLink>();
    /// <summary>
    /// These three sets expose the OpenIddict entity types that UseOpenIddict registers.
    /// </summary>
    public DbSet<OpenIddictEntityFrameworkCoreApplication> Applications => Set<OpenIddictEntityFrameworkCoreApplication>();
    public DbSet<OpenIddictEntityFrameworkCoreScope> Scopes => Set<OpenIddictEntityFrameworkCoreScope>();
    public DbSet<OpenIddictEntityFrameworkCoreToken> Tokens => Set<OpenIddictEntityFrameworkCoreToken>();

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // Must run first, because it maps the Identity tables that the calls below refine.
        base.OnModelCreating(builder);

        // Each claim belongs to one user through UserId, and the claim has no navigation back to
        // the user.
        builder.Entity<User>().HasMany(u => u.Claims).WithOne().HasForeignKey(claim => claim.UserId);
        builder.Entity<UserRole>(userRole =>
        {
            // Both ends are required, so a UserRole row needs an existing role and an existing
            // user.
            userRole.HasOne(ur => ur.Role).WithMany().HasForeignKey(ur => ur.RoleId).IsRequired();
            userRole.HasOne(ur => ur.User).WithMany(u => u.UserRoles).HasForeignKey(ur => ur.UserId).IsRequired();
        });
        // The previous version's default-user link is not kept.
        builder.Ignore<Version16.Models.User>();
        // Kept out of the model, so no table is mapped for it.
        builder.Ignore<Modules.Configuration.Companies.Models.PostgresConnectionInfo>();
        // Allows at most one company per GalaxyCompanyId. A duplicate fails at the database on
        // save.
        builder.Entity<Company>().HasIndex(c => c.GalaxyCompanyId).IsUnique();
        // Short links expire at a UTC time and are compared with the database's clock.
        builder.Entity<ShortLink>().Property(s => s.Expiration).HasColumnType("timestamp with time zone");
    }
}
