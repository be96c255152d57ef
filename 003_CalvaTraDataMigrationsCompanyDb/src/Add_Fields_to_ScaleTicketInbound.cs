/*
 * Extends the scale_ticket_inbound table through an Entity Framework Core migration: Up adds four
 * non-nullable numeric(28,2) columns and one nullable text column, and Down drops the same five
 * columns. The attributes tie the migration to CompanyDbContext and give its ordering identifier.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230529161032_Add_Fields_to_ScaleTicketInbound")]
    public partial class Add_Fields_to_ScaleTicketInbound : Migration
    {
        /// <summary>
        /// Runs when migrating forward; because the numeric columns are non-nullable, rows already
        /// in the table get the defaultValue of 0 rather than failing the column add.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // numeric(28,2) holds values at a scale of two decimal places, so a bushel count keeps
            // at most two fractional digits.
            migrationBuilder.AddColumn<decimal>(
                name: "gross_bushels",
                table: "scale_ticket_inbound",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "lonoleic_acid",
                table: "scale_ticket_inbound",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "ngmo_level",
                table: "scale_ticket_inbound",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "oleic_acid",
                table: "scale_ticket_inbound",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            // Nullable with no default, so existing rows hold null here instead of an empty
            // string.
            migrationBuilder.AddColumn<string>(
                name: "qc_check",
                table: "scale_ticket_inbound",
                type: "text",
                nullable: true);
        }

        /// <summary>
        /// Dropping the columns discards their data, so rolling back and then forward again leaves
        /// zeros and nulls rather than the earlier values.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "gross_bushels",
                table: "scale_ticket_inbound");

            migrationBuilder.DropColumn(
                name: "lonoleic_acid",
                table: "scale_ticket_inbound");

            migrationBuilder.DropColumn(
                name: "ngmo_level",
                table: "scale_ticket_inbound");

            migrationBuilder.DropColumn(
                name: "oleic_acid",
                table: "scale_ticket_inbound");

            migrationBuilder.DropColumn(
                name: "qc_check",
                table: "scale_ticket_inbound");
        }
    }
}
