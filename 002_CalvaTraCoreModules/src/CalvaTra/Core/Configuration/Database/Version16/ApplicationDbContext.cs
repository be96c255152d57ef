/*
 * Entity Framework Core context for the Identity user store plus companies, devices, legacy
 * servers and OpenIddict applications, on PostgreSQL with snake_case naming. The Identity base is
 * specialised with the custom User and UserRole types so role links carry navigations, and
 * OnModelCreating pins each Identity table and the OpenIddict application table to a fixed
 * snake_case name.
 */
namespace CalvaTra.Core.Configuration.Database.Version16;

using Core.Configuration.Database.AppConfiguration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Models;
using OpenIddict.EntityFrameworkCore.Models;

internal class ApplicationDbContext : IdentityDbContext<User, IdentityRole, string, IdentityUserClaim<string>, UserRole, IdentityUserLogin<string>, IdentityRoleClaim<string>, IdentityUserToken<string>>
{
    private readonly IConfiguration configuration;

    public ApplicationDbContext(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Runs for each context instance before the provider is set up; migrations are read from
        // the DataMigrations assembly, not this one.
        Initialization.EnsureMigrationsLoaded();
        optionsBuilder
            .UseNpgsql(configuration.GetV16ConnectionString(), x => x.MigrationsAssembly("DataMigrations"))
            .UseSnakeCaseNamingConvention()
            .EnableSensitiveDataLogging(false)
            .EnableDetailedErrors();
    }
    
    public DbSet<LegacyServer> LegacyServers => Set<LegacyServer>();
    public DbSet<Company> Companies => Set<Company>();
    public DbSet<Device> Devices => Set<Device>();
    public DbSet<OpenIddictEntityFrameworkCoreApplication> Applications => Set<OpenIddictEntityFrameworkCoreApplication>();

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // Must run first so the Identity defaults exist before the table names and keys below
        // override them.
        base.OnModelCreating(builder);
        builder.Entity<User>(user =>
        {
            user.ToTable("asp_net_users");
            user.HasMany(props => props.Claims).WithOne().HasForeignKey(claim => claim.UserId);
        });

        builder.Entity<IdentityRole>(entity =>
        {
            entity.ToTable(name: "asp_net_roles");
        });

        builder.Entity<IdentityUserClaim<string>>(entity =>
        {
            entity.ToTable("asp_net_user_claims");
        });    

        builder.Entity<UserRole>(userRole =>
        {
            userRole.ToTable("asp_net_user_roles");

            // Composite key makes each user–role pair unique, so assigning the same role twice
            // fails on save.
            userRole.HasKey(ur => new { ur.UserId, ur.RoleId });

            // Role has no collection back to its users, hence the empty WithMany.
            userRole.HasOne(ur => ur.Role)
                .WithMany()
                .HasForeignKey(ur => ur.RoleId)
                .IsRequired();
               
            userRole.HasOne(ur => ur.User)
                .WithMany(r => r.UserRoles)
                .HasForeignKey(ur => ur.UserId)
                .IsRequired();
        });

        builder.Entity<Company>(entity =>
        {
            // ClientSetNull clears DefaultCompanyId only on users loaded in the context when a
            // company is deleted; the database constraint itself neither nulls nor cascades.
            entity.HasMany(e => e.DefaultUsers).WithOne(s => s.DefaultCompany).OnDelete(DeleteBehavior.ClientSetNull);
            // Each GalaxyCompanyId may belong to one company only.
            entity.HasIndex(c => c.GalaxyCompanyId).IsUnique();
        });
        

        builder.Entity<IdentityUserLogin<string>>(entity =>
        {
            entity.ToTable("asp_net_user_logins");
        });

        builder.Entity<IdentityRoleClaim<string>>(entity =>
        {
            entity.ToTable("asp_net_role_claims");
        });

        builder.Entity<IdentityUserToken<string>>(entity =>
        {
            entity.ToTable("asp_net_user_tokens");
        });
        
        builder.Entity<OpenIddictEntityFrameworkCoreApplication>(entity =>
        {
            entity.ToTable("open_iddict_applications");
        });
    }
}
