/*
 * Entity Framework Core migration for the company database that adds a nullable string column
 * named notes to the rentals table and removes it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200213215835_Add_Notes_to_Rental")]
    public partial class Add_Notes_to_Rental : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rentals rows need no default value when the column is added.
            migrationBuilder.AddColumn<string>(
                name: "notes",
                table: "rentals",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any notes stored since Up ran.
            migrationBuilder.DropColumn(
                name: "notes",
                table: "rentals");
        }
    }
}
