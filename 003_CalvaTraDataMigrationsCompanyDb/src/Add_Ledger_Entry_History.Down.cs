/*
 * Reverses the ledger entry history setup in PostgreSQL, undoing dependents before the objects
 * they rely on. Each trigger and its function are dropped first. Each live table is then detached
 * from its history parent with NO INHERIT before the history tables are dropped, since PostgreSQL
 * will not drop a parent table that still has inheriting children unless CASCADE is used. Finally
 * the added columns are removed, the ledger tables move back to public, and the helper function,
 * schemas and database search path are reset.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    public partial class Add_Ledger_Entry_History : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each trigger is dropped before its function, because PostgreSQL refuses to drop a
            // function that a trigger still uses.
            migrationBuilder.Sql(@"DROP TRIGGER ledger_entries_update ON core.ledger_entries;
DROP FUNCTION core.ledger_entries_update;
DROP TRIGGER ledger_entries_history_populate ON core.ledger_entries;
DROP FUNCTION core.ledger_entries_history_populate");

            // Inheritance must be removed first, or dropping history.ledger_entry_history would
            // fail while core.ledger_entries still inherits from it.
            migrationBuilder.Sql(@"ALTER TABLE core.ledger_entries NO INHERIT history.ledger_entry_history;");

            migrationBuilder.Sql(@"DROP TRIGGER ledger_entry_details_update ON core.ledger_entry_details;
DROP FUNCTION core.ledger_entry_details_update;
DROP TRIGGER ledger_entry_details_history_populate ON core.ledger_entry_details;
DROP FUNCTION core.ledger_entry_details_history_populate");

            migrationBuilder.Sql(@"ALTER TABLE core.ledger_entry_details NO INHERIT history.ledger_entry_detail_history;");

            migrationBuilder.DropTable(
                name: "ledger_entry_detail_history",
                schema: "history");

            migrationBuilder.DropTable(
                name: "ledger_entry_history",
                schema: "history");

            migrationBuilder.DropColumn(
                name: "updated_by",
                table: "ledger_entry_details",
                schema: "core");

            migrationBuilder.DropColumn(
                name: "valid_range",
                table: "ledger_entry_details",
                schema: "core");

            // The id column stays a non-null bigint identity column generated by default.
            migrationBuilder.AlterColumn<long>(
                name: "id",
                table: "ledger_entry_details",
                type: "bigint",
                schema: "core",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "bigint")
                .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);

            migrationBuilder.DropColumn(
                name: "updated_by",
                table: "ledger_entries",
                schema: "core");

            migrationBuilder.DropColumn(
                name: "valid_range",
                table: "ledger_entries",
                schema: "core");

            migrationBuilder.AlterColumn<long>(
                name: "id",
                table: "ledger_entries",
                type: "bigint",
                schema: "core",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "bigint")
                .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);

            // Moving both tables out of core leaves that schema empty, so the final DROP SCHEMA
            // core can succeed without CASCADE.
            migrationBuilder.RenameTable(
                name: "ledger_entry_details",
                schema: "core",
                newName: "ledger_entry_details",
                newSchema: "public");

            migrationBuilder.RenameTable(
                name: "ledger_entries",
                schema: "core",
                newName: "ledger_entries",
                newSchema: "public");

            migrationBuilder.Sql(@"DROP FUNCTION IF EXISTS core.solmeren_current_user();");

            // There is no CASCADE here, so this fails if any object still remains in the history
            // schema.
            migrationBuilder.Sql(@"DROP SCHEMA history");

            // The concatenation builds an ALTER DATABASE statement naming the current database in
            // double quotes, which resets its default search path to "$user", public.
            migrationBuilder.Sql(@"DO $$ BEGIN EXECUTE 'ALTER DATABASE """ + @"' || current_database() || '"" SET SEARCH_PATH = ""$user"", public;'; END$$");

            // This runs last, once the tables and the function have left the schema empty.
            migrationBuilder.Sql(@"DROP SCHEMA core");
        }
    }
}
