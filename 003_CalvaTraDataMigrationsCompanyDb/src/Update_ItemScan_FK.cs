/*
 * Replaces item_scan's non-null item_number column with a nullable, indexed item_id text column,
 * and Down reverses the change step by step.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NpgsqlTypes;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230508152340_Update_ItemScan_FK")]

    public partial class Update_ItemScan_FK : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping item_number discards its values, and Down recreates the column empty.
            migrationBuilder.DropColumn(
                name: "item_number",
                table: "item_scan");

            // Declares the postgis extension annotation on the database.
            migrationBuilder.AlterDatabase()
                .Annotation("Npgsql:PostgresExtension:postgis", ",,");

            // The column is nullable, so existing rows need no default value.
            migrationBuilder.AddColumn<string>(
                name: "item_id",
                table: "item_scan",
                type: "text",
                nullable: true);

            // Speeds up lookups of scans by item_id.
            migrationBuilder.CreateIndex(
                name: "ix_item_scan_item_id",
                table: "item_scan",
                column: "item_id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is dropped first because it depends on item_id.
            migrationBuilder.DropIndex(
                name: "ix_item_scan_item_id",
                table: "item_scan");

            migrationBuilder.DropColumn(
                name: "item_id",
                table: "item_scan");

            // Reverses the postgis annotation through OldAnnotation.
            migrationBuilder.AlterDatabase()
                .OldAnnotation("Npgsql:PostgresExtension:postgis", ",,");

            // Existing rows get an empty string so the non-null column can be added.
            migrationBuilder.AddColumn<string>(
                name: "item_number",
                table: "item_scan",
                type: "text",
                nullable: false,
                defaultValue: "");
        }
    }
}
