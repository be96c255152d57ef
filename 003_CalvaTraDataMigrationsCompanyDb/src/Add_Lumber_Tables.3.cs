/*
 * Adds two linked PostgreSQL tables through an Entity Framework Core migration: tally headers,
 * each tied to one lumber yard and one timber size, and tally line items, each tied to one header
 * and one product line. Up creates the header table before the item table, because the items'
 * foreign key needs its target to exist, and then indexes every foreign-key column. Down reverses
 * this by dropping the items first, then the headers.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20231027212635_Add_Lumber_Tables")]
    public partial class Add_Lumber_Tables : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The lumber_yards and timber_sizes tables must already exist when this runs, since
            // both foreign keys below point at their id columns. Every column is non-nullable, so
            // inserts must supply a value for each, text fields included.
            migrationBuilder.CreateTable(
                name: "lumber_tallies",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    lumber_yard_id = table.Column<Guid>(type: "uuid", nullable: false),
                    timber_size_id = table.Column<Guid>(type: "uuid", nullable: false),
                    tally_id_proteus = table.Column<int>(type: "integer", nullable: false),
                    lot_serial = table.Column<string>(type: "TEXT", nullable: false),
                    tally_number = table.Column<string>(type: "TEXT", nullable: false),
                    invoice_number = table.Column<string>(type: "TEXT", nullable: false),
                    ship_date = table.Column<DateOnly>(type: "timestamp with time zone", nullable: false),
                    tally_type = table.Column<string>(type: "TEXT", nullable: false),
                    note = table.Column<string>(type: "TEXT", nullable: false),
                    last_modified_db = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_lumber_tallies", x => x.id);
                    // Cascade means that deleting a lumber yard also deletes its tallies, and
                    // through the item table's own cascade, all of their items.
                    table.ForeignKey(
                        name: "fk_lumber_tallies_lumber_yards_lumber_yard_id",
                        column: x => x.lumber_yard_id,
                        principalTable: "lumber_yards",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a timber size likewise removes every tally that references it,
                    // along with those tallies' items.
                    table.ForeignKey(
                        name: "fk_lumber_tallies_timber_sizes_timber_size_id",
                        column: x => x.timber_size_id,
                        principalTable: "timber_sizes",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This comes second because its lumber_tally_id foreign key references lumber_tallies,
            // created just above. The product_lines table must also already exist.
            migrationBuilder.CreateTable(
                name: "lumber_tally_items",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    product_line_id = table.Column<Guid>(type: "uuid", nullable: false),
                    lumber_tally_id = table.Column<Guid>(type: "uuid", nullable: false),
                    pieces = table.Column<int>(type: "integer", nullable: false),
                    surfaced_depth = table.Column<decimal>(type: "numeric", nullable: false),
                    surfaced_width = table.Column<decimal>(type: "numeric", nullable: false),
                    length = table.Column<decimal>(type: "numeric", nullable: false),
                    volume = table.Column<decimal>(type: "numeric", nullable: false),
                    last_modified_db = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_lumber_tally_items", x => x.id);
                    // Removing a tally row deletes all of its items, so items never outlive their
                    // header.
                    table.ForeignKey(
                        name: "fk_lumber_tally_items_lumber_tallies_lumber_tally_id",
                        column: x => x.lumber_tally_id,
                        principalTable: "lumber_tallies",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting one product line removes every item that points to it, across all
                    // tallies, but leaves the tallies themselves in place.
                    table.ForeignKey(
                        name: "fk_lumber_tally_items_product_lines_product_line_id",
                        column: x => x.product_line_id,
                        principalTable: "product_lines",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PostgreSQL does not index foreign-key columns on its own. These four indexes let
            // joins and cascade deletes find the child rows by key instead of scanning the whole
            // table.
            migrationBuilder.CreateIndex(
                name: "ix_lumber_tallies_lumber_yard_id",
                table: "lumber_tallies",
                column: "lumber_yard_id");

            migrationBuilder.CreateIndex(
                name: "ix_lumber_tallies_timber_size_id",
                table: "lumber_tallies",
                column: "timber_size_id");

            migrationBuilder.CreateIndex(
                name: "ix_lumber_tally_items_lumber_tally_id",
                table: "lumber_tally_items",
                column: "lumber_tally_id");

            migrationBuilder.CreateIndex(
                name: "ix_lumber_tally_items_product_line_id",
                table: "lumber_tally_items",
                column: "product_line_id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Items are dropped first because their foreign key still references lumber_tallies,
            // and dropping the referenced table first would fail.
            migrationBuilder.DropTable(
                name: "lumber_tally_items");

            // This table is dropped last among the two. The tables it references, lumber_yards and
            // timber_sizes, are left untouched.
            migrationBuilder.DropTable(
                name: "lumber_tallies");
        }
    }
}
