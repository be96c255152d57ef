/*
 * An Entity Framework Core migration that creates eleven tables for cabinets, cabinet formulas,
 * orders, shop orders and sales leads, and removes them again on rollback. Every table has the
 * same shape: one non-nullable text column named id that serves as its primary key. No table
 * references another, so there are no foreign keys, and the order of creation and dropping does
 * not matter. Up runs when the migration is applied and Down when it is reverted.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Cabinet_and_Sales_Lead_tables : Migration
    {
        /// <summary>
        /// Up creates each table in its own CreateTable call. All eleven have only an id column, so
        /// any other columns these tables use must be added by a separate migration.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The store type "text" is passed to the database provider as written. Because
            // nullable is false, the database rejects a row whose id is null. The key is a string,
            // so the application, not the database, must supply each id value.
            migrationBuilder.CreateTable(
                name: "cabinet",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key constraint is given the explicit name pk_cabinet. A later
                    // migration that drops or renames this key must refer to it by that exact
                    // name.
                    table.PrimaryKey("pk_cabinet", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "cabinet_formula",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cabinet_formula", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "cabinet_formula_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cabinet_formula_detail", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "cabinet_order",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cabinet_order", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "cabinet_shop_order",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cabinet_shop_order", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "cabinet_shop_order_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cabinet_shop_order_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "cabinet_shop_order_unit",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cabinet_shop_order_unit", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "cabinet_shop_order_unit_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cabinet_shop_order_unit_detail", x => x.id);
                });

            // The three sales lead tables have the same id-only shape as the cabinet tables. They
            // have no link to those tables, so they could be created in any position in this list.
            migrationBuilder.CreateTable(
                name: "sales_lead",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_sales_lead", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "sales_lead_source",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_sales_lead_source", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "sales_lead_status_reason",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_sales_lead_status_reason", x => x.id);
                });
        }

        /// <summary>
        /// Down drops the same eleven tables, which deletes any rows stored in them. It drops them
        /// in creation order rather than in reverse. That works only because no table references
        /// another; if a foreign key is added, the referencing table must be dropped before the
        /// table it points to.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "cabinet");

            migrationBuilder.DropTable(name: "cabinet_formula");

            migrationBuilder.DropTable(name: "cabinet_formula_detail");

            migrationBuilder.DropTable(name: "cabinet_order");

            migrationBuilder.DropTable(name: "cabinet_shop_order");

            migrationBuilder.DropTable(name: "cabinet_shop_order_posted");

            migrationBuilder.DropTable(name: "cabinet_shop_order_unit");

            migrationBuilder.DropTable(name: "cabinet_shop_order_unit_detail");

            migrationBuilder.DropTable(name: "sales_lead");

            migrationBuilder.DropTable(name: "sales_lead_source");

            // Every table created in Up needs a matching DropTable here, or reverting this
            // migration leaves that table in the database.
            migrationBuilder.DropTable(name: "sales_lead_status_reason");
        }
    }
}
