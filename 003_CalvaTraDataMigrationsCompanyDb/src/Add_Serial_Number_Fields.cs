/*
 * Adds two PostgreSQL stored generated columns to serial_number, taken from the id split on '/',
 * and an index on each. Down removes the indexes and then the columns, in the reverse of Up's
 * order.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221209025035_Add_Serial_Number_Fields")]
    public partial class Add_Serial_Number_Fields : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The database computes both columns on every write, so an id of "A12/SN9" stores
            // item_id "A12" and serial_num "SN9".
            migrationBuilder.Sql(
                "ALTER TABLE serial_number\r\nADD COLUMN item_id text GENERATED ALWAYS AS ( split_part(id, '/', 1) ) STORED,\r\nADD COLUMN serial_num text GENERATED ALWAYS AS ( split_part(id, '/', 2) ) STORED;");

            // Each index must come after the ALTER TABLE, since it needs the generated column to
            // exist.
            migrationBuilder.CreateIndex(
                name: "ix_serial_number_item_id",
                table: "serial_number",
                column: "item_id");

            migrationBuilder.CreateIndex(
                name: "ix_serial_number_serial_num",
                table: "serial_number",
                column: "serial_num");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "ix_serial_number_item_id",
                table: "serial_number");

            migrationBuilder.DropIndex(
                name: "ix_serial_number_serial_num",
                table: "serial_number");

            // Runs last, after both indexes on these columns are gone.
            migrationBuilder.Sql("ALTER TABLE serial_number DROP COLUMN item_id, " +
                                 "DROP COLUMN serial_num;");
        }
    }
}
