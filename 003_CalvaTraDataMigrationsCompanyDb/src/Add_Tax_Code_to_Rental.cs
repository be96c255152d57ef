/*
 * Adds a nullable text column tax_code to the rentals table when the migration is applied, and
 * removes it when the migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200309175433_Add_Tax_Code_to_Rental")]
    public partial class Add_Tax_Code_to_Rental : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rental rows need no value when the column is added and simply
            // hold null.
            migrationBuilder.AddColumn<string>(
                name: "tax_code",
                table: "rentals",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any tax codes stored since Up ran.
            migrationBuilder.DropColumn(
                name: "tax_code",
                table: "rentals");
        }
    }
}
