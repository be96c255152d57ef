/*
 * Snapshot of the CompanyDbContext model that EF Core migration tooling compares against to
 * generate new migrations. It declares serial key columns, PostgreSQL's 63-character identifier
 * limit and the citext extension, with no entity types.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    partial class CompanyDbContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .UseSerialColumns()
                .HasAnnotation("ProductVersion", "5.0.17")
                .HasAnnotation("Relational:MaxIdentifierLength", 63);

            // Kept in step with InitialMigration.Up, which installs citext.
            modelBuilder.HasPostgresExtension("citext");
#pragma warning restore 612, 618
        }
    }
}
