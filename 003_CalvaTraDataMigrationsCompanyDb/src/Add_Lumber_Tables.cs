/*
 * Entity Framework Core migration that adds five PostgreSQL tables and removes them again: a board
 * table, two header tables and two detail tables. Up creates the tables and Down drops the same
 * five. No foreign keys are declared, so the database does not link any detail row to a header
 * row. Any such link rests on matching id values kept by application code.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    public partial class Add_Lumber_Tables : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every board row needs a production run number, because that column is part of the
            // primary key. Length, width, thickness and the other descriptive fields are stored as
            // nullable text, so sorting or comparing them numerically in SQL needs a cast.
            migrationBuilder.CreateTable(
                name: "board",
                columns: table => new
                {
                    load_number = table.Column<long>(type: "bigint", nullable: false),
                    board_id = table.Column<long>(type: "bigint", nullable: false),
                    purchase_order_id = table.Column<long>(type: "bigint", nullable: false),
                    vendor_name = table.Column<string>(type: "text", nullable: true),
                    production_run_number = table.Column<string>(type: "text", nullable: false),
                    bundle_number = table.Column<string>(type: "text", nullable: true),
                    kiln_dried = table.Column<string>(type: "text", nullable: true),
                    species = table.Column<string>(type: "text", nullable: true),
                    grade = table.Column<string>(type: "text", nullable: true),
                    length = table.Column<string>(type: "text", nullable: true),
                    width = table.Column<string>(type: "text", nullable: true),
                    thickness = table.Column<string>(type: "text", nullable: true),
                    footage = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key order (board_id, load_number, production_run_number) differs from
                    // the column order and sets the index order, so lookups by board_id alone can
                    // use the key's index. The same board_id may repeat under another load or run:
                    // (7, 1, "R1") and (7, 2, "R1") are distinct rows.
                    table.PrimaryKey("pk_board", x => new { x.board_id, x.load_number, x.production_run_number });
                });

            // Header table keyed by a text id. Only id is required; description and spare2 through
            // spare19 are nullable text.
            migrationBuilder.CreateTable(
                name: "manufacturing_dashboard",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    spare8 = table.Column<string>(type: "text", nullable: true),
                    spare9 = table.Column<string>(type: "text", nullable: true),
                    spare10 = table.Column<string>(type: "text", nullable: true),
                    spare11 = table.Column<string>(type: "text", nullable: true),
                    spare12 = table.Column<string>(type: "text", nullable: true),
                    spare13 = table.Column<string>(type: "text", nullable: true),
                    spare14 = table.Column<string>(type: "text", nullable: true),
                    spare15 = table.Column<string>(type: "text", nullable: true),
                    spare16 = table.Column<string>(type: "text", nullable: true),
                    spare17 = table.Column<string>(type: "text", nullable: true),
                    spare18 = table.Column<string>(type: "text", nullable: true),
                    spare19 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // A single-column text key, so ids are compared as PostgreSQL text,
                    // case-sensitively: "a" and "A" can both exist.
                    table.PrimaryKey("pk_manufacturing_dashboard", x => x.id);
                });

            // The four quantity columns are non-nullable 32-bit integers. Rows must supply them,
            // or EF supplies the CLR default 0, and values past about 2.1 billion overflow.
            migrationBuilder.CreateTable(
                name: "manufacturing_dashboard_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity_on_hand = table.Column<int>(type: "integer", nullable: false),
                    quantity_going = table.Column<int>(type: "integer", nullable: false),
                    quantity_in_process = table.Column<int>(type: "integer", nullable: false),
                    quantity_over_under = table.Column<int>(type: "integer", nullable: false),
                    item_description = table.Column<string>(type: "text", nullable: true),
                    spare26 = table.Column<string>(type: "text", nullable: true),
                    spare27 = table.Column<string>(type: "text", nullable: true),
                    spare28 = table.Column<string>(type: "text", nullable: true),
                    spare29 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite (id, line_num) key lets one id own many numbered lines. ("D1",
                    // 1) and ("D1", 2) can coexist, but a second ("D1", 1) insert fails on the
                    // key. Line numbers are not required to start at 1 or be contiguous.
                    table.PrimaryKey("pk_manufacturing_dashboard_detail", x => new { x.id, x.line_num });
                });

            // Same shape as the dashboard header table but with only spare2 through spare9, so its
            // columns are not interchangeable with those of the dashboard table.
            migrationBuilder.CreateTable(
                name: "manufacturing_process",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    spare8 = table.Column<string>(type: "text", nullable: true),
                    spare9 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // As with the other header table, nothing here stops a process id from also
                    // appearing as a dashboard id; the two key spaces are separate.
                    table.PrimaryKey("pk_manufacturing_process", x => x.id);
                });

            // Detail lines for process headers. Besides the key, only user_num and customer_id are
            // named columns, and both are nullable text.
            migrationBuilder.CreateTable(
                name: "manufacturing_process_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    user_num = table.Column<string>(type: "text", nullable: true),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    spare12 = table.Column<string>(type: "text", nullable: true),
                    spare13 = table.Column<string>(type: "text", nullable: true),
                    spare14 = table.Column<string>(type: "text", nullable: true),
                    spare15 = table.Column<string>(type: "text", nullable: true),
                    spare16 = table.Column<string>(type: "text", nullable: true),
                    spare17 = table.Column<string>(type: "text", nullable: true),
                    spare18 = table.Column<string>(type: "text", nullable: true),
                    spare19 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // Uses the same (id, line_num) scheme as the dashboard detail table. Deleting
                    // a header row leaves its lines in place, since no cascade or foreign key
                    // exists.
                    table.PrimaryKey("pk_manufacturing_process_detail", x => new { x.id, x.line_num });
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table discards all its rows, so rolling back this migration loses lumber
            // and manufacturing data rather than only schema.
            migrationBuilder.DropTable(
                name: "board");

            // The drop order matches the creation order. This works only because no table
            // references another; adding a foreign key later would require dropping detail tables
            // before their headers.
            migrationBuilder.DropTable(
                name: "manufacturing_dashboard");

            // Dropped after its header table, which succeeds here only because the detail table
            // has no foreign key to that header.
            migrationBuilder.DropTable(
                name: "manufacturing_dashboard_detail");

            migrationBuilder.DropTable(
                name: "manufacturing_process");

            // The last drop; after it the schema is back to the state before Up, provided Up had
            // completed.
            migrationBuilder.DropTable(
                name: "manufacturing_process_detail");
        }
    }
}
