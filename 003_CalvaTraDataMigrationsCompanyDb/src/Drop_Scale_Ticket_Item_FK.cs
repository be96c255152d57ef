/*
 * Removes the foreign key from scale_ticket.item_id to item.id along with its index, and recreates
 * both when the migration is rolled back.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210825181708_Drop_Scale_Ticket_Item_FK")]
    public partial class Drop_Scale_Ticket_Item_FK : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped before its index because the database may depend on that
            // index to enforce the foreign key.
            migrationBuilder.DropForeignKey(
                name: "fk_scale_ticket_item_item_id",
                table: "scale_ticket");

            migrationBuilder.DropIndex(
                name: "ix_scale_ticket_item_id",
                table: "scale_ticket");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rollback reverses the order of Up, so the index exists before the foreign key is
            // added.
            migrationBuilder.CreateIndex(
                name: "ix_scale_ticket_item_id",
                table: "scale_ticket",
                column: "item_id");

            // Restrict blocks deleting an item row while any scale_ticket row still references it.
            migrationBuilder.AddForeignKey(
                name: "fk_scale_ticket_item_item_id",
                table: "scale_ticket",
                column: "item_id",
                principalTable: "item",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
