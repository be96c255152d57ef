/*
 * Adds a web_store_items table to the company database, where each row holds required text, is
 * keyed by its own Guid and points to a company_items row through item_id. Up creates the table
 * and then the index on item_id. Down drops the table, which takes its key, foreign key and index
 * with it.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    public partial class Add_Webstore_Items : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                        name: "web_store_items",
                        columns: table => new
                        {
                            uuid = table.Column<Guid>(type: "uuid", nullable: false),
                            text = table.Column<string>(type: "text", nullable: false),
                            item_id = table.Column<int>(type: "integer", nullable: false)
                        },
                        constraints: table =>
                        {
                            // The uuid column is the primary key, so each row must have its own
                            // distinct value.
                            table.PrimaryKey("pk_web_store_items", x => x.uuid);
                            // With cascade delete, removing a company_items row also deletes every
                            // web_store_items row that refers to it.
                            table.ForeignKey(
                                name: "fk_web_store_items_company_items_item_id",
                                column: x => x.item_id,
                                principalTable: "company_items",
                                principalColumn: "uuid",
                                onDelete: ReferentialAction.Cascade);
                        });

            // This index speeds up finding store rows by item and the checks the database runs on
            // cascade deletes.
            migrationBuilder.CreateIndex(
                name: "ix_web_store_items_item_id",
                table: "web_store_items",
                column: "item_id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable("web_store_items");
        }
    }
}
