/*
 * Entity Framework Core migration that adds nullable delivery_notes and pickup_notes string
 * columns to the rentals table, and drops them on rollback; the attributes bind it to
 * CompanyDbContext and give the id that orders it.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200204171449_Add_Notes_To_Rentals")]
    public partial class Add_Notes_To_Rentals : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rental rows stay valid without a default value.
            migrationBuilder.AddColumn<string>(
                name: "delivery_notes",
                table: "rentals",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "pickup_notes",
                table: "rentals",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any notes already stored in these columns.
            migrationBuilder.DropColumn(
                name: "delivery_notes",
                table: "rentals");

            migrationBuilder.DropColumn(
                name: "pickup_notes",
                table: "rentals");
        }
    }
}
