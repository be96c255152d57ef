/*
 * An Entity Framework Core migration that switches the delete rule on four foreign keys pointing
 * from rental_contract_signatures, rental_details, rental_item_logs and rental_surcharges to
 * rentals.id. Up sets each key to Cascade and Down sets it to Restrict. The delete rule is changed
 * by dropping each key and then adding it back under the same name and column, so the schema
 * differs only in its onDelete action. Up and Down run the same drop-then-add sequence with
 * opposite delete rules.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200402175406_Cascade_Delete_Rental")]
    public partial class Cascade_Delete_Rental : Migration
    {
        /// <summary>
        /// Once this runs, deleting a rentals row makes the database also delete every row in the
        /// four child tables whose rental_id matches it, in a single statement.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // All four drops come before any add, because adding a constraint whose name is still
            // in use on the table would fail.
            migrationBuilder.DropForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_item_logs_rentals_rental_id",
                table: "rental_item_logs");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_surcharges_rentals_rental_id",
                table: "rental_surcharges");

            // Each key is re-created with the same name, column and principal as the one just
            // dropped, with Cascade as the delete rule.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_item_logs_rentals_rental_id",
                table: "rental_item_logs",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // This is the last of the four re-created keys, and rental_surcharges rows now follow
            // their rental on delete.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_surcharges_rentals_rental_id",
                table: "rental_surcharges",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Down mirrors Up, dropping the same four keys before re-adding them, so a rollback leaves
        /// the same constraint names in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_item_logs_rentals_rental_id",
                table: "rental_item_logs");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_surcharges_rentals_rental_id",
                table: "rental_surcharges");

            // With Restrict, deleting a rental that still has rows here, or in the other three
            // tables, is refused by the database instead of removing the child rows.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_item_logs_rentals_rental_id",
                table: "rental_item_logs",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // After this add, the child rows of a rental must be deleted first before the rental
            // itself can be removed.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_surcharges_rentals_rental_id",
                table: "rental_surcharges",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
