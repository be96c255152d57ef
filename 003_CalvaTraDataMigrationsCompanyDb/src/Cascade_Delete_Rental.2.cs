/*
 * Changes the delete rule on the rental table's two foreign keys, to property and to customer. Up
 * drops each constraint and recreates it with cascade delete, while Down drops them again and
 * recreates them with restrict, so the two methods must stay mirror images.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200402175406_Cascade_Delete_Rental")]
    public partial class Cascade_Delete_Rental : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraints are dropped first because a foreign key's delete action cannot be
            // changed in place; it has to be recreated.
            migrationBuilder.DropForeignKey(
                name: FkRentalProperty0(),
                table: "rental");

            migrationBuilder.DropForeignKey(
                name: FkRentalCustomer0(),
                table: "rental");

            // With cascade, deleting a property row also deletes every rental row whose PropertyId
            // points to it.
            migrationBuilder.AddForeignKey(
                name: "FK_rental_Property0",
                table: "rental",
                column: "PropertyId",
                principalTable: "property",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Likewise, deleting a customer row removes all of that customer's rental rows.
            migrationBuilder.AddForeignKey(
                name: "FK_rental_Customer0",
                table: "rental",
                column: "CustomerId",
                principalTable: "customer",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: FkRentalProperty0(),
                table: "rental");

            migrationBuilder.DropForeignKey(
                name: FkRentalCustomer0(),
                table: "rental");

            // Restrict makes the database refuse to delete a property that still has rental rows.
            migrationBuilder.AddForeignKey(
                name: FkRentalProperty0(),
                table: "rental",
                column: "PropertyId",
                principalTable: "property",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            // The same refusal applies to deleting a customer who still has rentals.
            migrationBuilder.AddForeignKey(
                name: FkRentalCustomer0(),
                table: "rental",
                column: "CustomerId",
                principalTable: "customer",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
