/*
 * Reshapes the scale_ticket table for EF Core against CompanyDbContext by renaming two columns and
 * adding one, with Down restoring the earlier shape.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240404131820_Scales_Ticket_Update")]
    public partial class Scales_Ticket_Update : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the values already stored in the column, where a drop and add would
            // lose them.
            migrationBuilder.RenameColumn(
                name: "vehicle_license",
                table: "scale_ticket",
                newName: "truck_number"
                );

            migrationBuilder.RenameColumn(
                name: "trailer_license",
                table: "scale_ticket",
                newName: "trailer_number"
                );

            // Because the new column is nullable, existing rows simply hold null and need no
            // default value.
            migrationBuilder.AddColumn<string>(
                name: "truck_bin",
                table: "scale_ticket",
                type: "text",
                nullable: true
                );
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping truck_bin discards whatever was written to it after Up ran, so a rollback
            // cannot preserve those values.
            migrationBuilder.DropColumn(
                name: "truck_bin",
                table: "scale_ticket"
                );

            migrationBuilder.RenameColumn(
                name: "truck_number",
                table: "scale_ticket",
                newName: "vehicle_license"
                );

            migrationBuilder.RenameColumn(
                name: "trailer_number",
                table: "scale_ticket",
                newName: "trailer_license"
                );
        }
    }
}
