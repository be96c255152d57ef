/*
 * Adds a required pickup flag to rentals and backfills it from each rental's shipping customer. It
 * then creates a truck load table and a join table that links rentals to truck loads many-to-many.
 * Down undoes these steps in reverse order.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb {
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201127201259_Truck_Loads")]
    public partial class Truck_Loads : Migration {
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The column is non-nullable, so the default of false gives every existing rental a
            // value when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "is_customer_pickup",
                table: "rentals",
                nullable: false,
                defaultValue: false);
            
            // This must run after the column is added. Rentals whose shipping_customer_id equals
            // this literal or is null become true, and all other rows keep false.
            migrationBuilder.Sql("UPDATE rentals SET is_customer_pickup = true WHERE shipping_customer_id = 'DEEMOE0' OR shipping_customer_id IS null;");

            // row_version is marked as a row version, which lets the database track changes to
            // each truck load row.
            migrationBuilder.CreateTable(
                name: "truck_loads",
                columns: table => new {
                    id = table.Column<string>(nullable: false),
                    date_added = table.Column<DateTime>(nullable: false),
                    is_deleted = table.Column<bool>(nullable: false),
                    date_updated = table.Column<DateTime>(nullable: false),
                    row_version = table.Column<byte[]>(rowVersion: true, nullable: true),
                    status = table.Column<int>(nullable: false),
                    date_delivered = table.Column<DateTime>(nullable: false),
                },
                constraints: table => {
                    table.PrimaryKey("pk_truck_loads", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "order_load_maps",
                columns: table => new {
                    rental_id = table.Column<string>(nullable: false),
                    truck_load_id = table.Column<string>(nullable: false),
                },
                constraints: table => {
                    // The composite key stops the same rental being linked twice to one truck
                    // load. Because rental_id comes first in it, lookups by truck_load_id alone
                    // need the separate index created below.
                    table.PrimaryKey("pk_order_load_maps", x => new { x.rental_id, x.truck_load_id });
                    // Deleting a rental cascades to remove its load links.
                    table.ForeignKey(
                        name: "fk_order_load_maps_rentals_rental_id",
                        column: x => x.rental_id,
                        principalTable: "rentals",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a truck load cascades to remove its rental links.
                    table.ForeignKey(
                        name: "fk_order_load_maps_truck_loads_truck_load_id",
                        column: x => x.truck_load_id,
                        principalTable: "truck_loads",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "ix_order_load_maps_truck_load_id",
                table: "order_load_maps",
                column: "truck_load_id");
        }

        protected override void Down(MigrationBuilder migrationBuilder) {
            // The join table is dropped first because its foreign keys reference truck_loads and
            // rentals.
            migrationBuilder.DropTable("order_load_maps");

            migrationBuilder.DropTable("truck_loads");

            // Dropping the column discards the backfilled pickup values.
            migrationBuilder.DropColumn(
                name: "is_customer_pickup",
                table: "rentals");
        }
    }
}
