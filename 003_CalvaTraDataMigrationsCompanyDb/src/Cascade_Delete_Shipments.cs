/*
 * Switches two foreign keys in the company database so deleting a parent row also deletes its
 * dependents. The two keys link shipment_logs to shipments and shipments to loads. Up drops each
 * key and re-adds it with cascade delete. Down rebuilds the same keys with restrict.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210615141607_Cascade_Delete_Shipments")]
    public partial class Cascade_Delete_Shipments : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both keys are dropped before any is re-added, because the new keys reuse the same
            // names.
            migrationBuilder.DropForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs");

            migrationBuilder.DropForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments");

            // The cascades chain: deleting a load deletes its shipments, and each deleted shipment
            // then deletes its shipment_logs rows.
            migrationBuilder.AddForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs",
                column: "shipment_id",
                principalTable: "shipments",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments",
                column: "load_id",
                principalTable: "loads",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the keys in the same order as Up.
            migrationBuilder.DropForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs");

            migrationBuilder.DropForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments");

            // Under Restrict, the database rejects deleting a shipment or load that still has
            // dependent rows.
            migrationBuilder.AddForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs",
                column: "shipment_id",
                principalTable: "shipments",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments",
                column: "load_id",
                principalTable: "loads",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
