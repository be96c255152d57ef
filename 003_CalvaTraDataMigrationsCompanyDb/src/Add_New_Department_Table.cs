/*
 * Replaces the link from ledger entry details to an older department table with a new
 * core.departments table that keeps its own change history. Up drops the old foreign key, creates
 * a history table and the live table with the same columns, and converts the ledger history column
 * to bigint. It then points the foreign key at the new table and makes the live table inherit from
 * the history table. Finally it installs triggers that stamp each update and copy superseded or
 * deleted rows into history. Down undoes these steps in roughly reverse order.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240205190701_Add_New_Department_Table")]
    public partial class Add_New_Department_Table : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old constraint must go before the foreign key is re-created at the new
            // departments table further down.
            migrationBuilder.DropForeignKey(
                name: "fk_ledger_entry_details_department_department_id",
                schema: "core",
                table: "ledger_entry_details");

            // No key or constraint is declared here, so one department id can have many rows, one
            // for each past version.
            migrationBuilder.CreateTable(
                name: "departments_history",
                schema: "history",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    code = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: false),
                    updated_by = table.Column<string>(type: "text", nullable: true, defaultValueSql: "core.solmeren_current_user()"),
                    valid_range = table.Column<NpgsqlTypes.NpgsqlRange<DateTime>>(type: "tsrange", nullable: false, defaultValueSql: "concat('[', now(), ',]')::tsrange")
                },
                constraints: table =>
                {
                });

            // Its columns must match the history table's names and types, because the later
            // INHERIT step requires the child to carry every parent column.
            migrationBuilder.CreateTable(
                name: "departments",
                schema: "core",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    code = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: false),
                    updated_by = table.Column<string>(type: "text", nullable: true, defaultValueSql: "core.solmeren_current_user()"),
                    valid_range = table.Column<NpgsqlTypes.NpgsqlRange<DateTime>>(type: "tsrange", nullable: false, defaultValueSql: "concat('[', now(), ',]')::tsrange")
                },
                constraints: table =>
                {
                    // Only the live table enforces unique ids; history copies of the same id are
                    // allowed.
                    table.PrimaryKey("pk_departments", x => x.id);
                });

            // The USING cast converts existing text values in place, so the step fails if any
            // stored department_id cannot be read as a bigint.
            migrationBuilder.Sql("ALTER TABLE history.ledger_entry_detail_history ALTER department_id TYPE bigint USING department_id::bigint");

            // Restrict refuses to delete a department while ledger entry details still reference
            // it.
            migrationBuilder.AddForeignKey(
                name: "fk_ledger_entry_details_departments_department_id",
                schema: "core",
                table: "ledger_entry_details",
                column: "department_id",
                principalSchema: "core",
                principalTable: "departments",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
            
            // With inheritance, a plain SELECT on history.departments_history also returns the
            // current rows from core.departments, so one query spans past and present versions.
            migrationBuilder.Sql("ALTER TABLE core.departments INHERIT history.departments_history;");

            // The BEFORE UPDATE trigger restarts valid_range at now(); the AFTER trigger then
            // archives the old row, ending it at that new start. Example: a row valid from 10:00
            // and updated at 12:00 leaves history [10:00,12:00) and a live range from 12:00.
            // Deleting it at 15:00 adds [12:00,15:00) plus a zero-width [15:00,15:00] deletion
            // marker.
            migrationBuilder.Sql(@"
CREATE FUNCTION core.departments_update() RETURNS trigger AS
$$ BEGIN
    new.updated_by = core.solmeren_current_user();
    new.valid_range = concat('[', now(), ',]')::tsrange;
    RETURN new;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER departments_update
    BEFORE UPDATE
    ON core.departments
    FOR EACH ROW
EXECUTE PROCEDURE core.departments_update();

CREATE FUNCTION core.departments_history_populate() RETURNS trigger AS
$$
DECLARE
    validEnd timestamp;
BEGIN
    IF (TG_OP = 'DELETE') THEN
        validEnd = NOW()::timestamp;
        INSERT INTO history.departments_history (code,id,name,updated_by,valid_range)
        VALUES (old.code,old.id,old.name, core.solmeren_current_user(), 
                --The record of the deletion has the same start and end time so it can be easily identified.
                concat('[', validEnd, ',', validEnd, ']')::tsrange);
    ELSE
        validEnd = LOWER(new.valid_range);
    END IF;
    
    INSERT INTO history.departments_history (code,id,name,updated_by,valid_range)
    VALUES (old.code,old.id,old.name, core.solmeren_current_user(),
            -- Note that the end range isn't inclusive of the validEnd date.
            concat('[', lower(old.valid_range), ',', validEnd, ')')::tsrange);
    RETURN new;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER departments_history_populate
    AFTER UPDATE OR DELETE
    ON core.departments
    FOR EACH ROW
EXECUTE PROCEDURE core.departments_history_populate();");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removes the constraint first so the departments table it references can be dropped.
            migrationBuilder.DropForeignKey(
                name: "fk_ledger_entry_details_departments_department_id",
                schema: "core",
                table: "ledger_entry_details");

            // Dropping the live table before its parent history table keeps the inheritance link
            // from blocking the parent drop.
            migrationBuilder.DropTable(
                name: "departments",
                schema: "core");

            // This discards all archived department versions.
            migrationBuilder.DropTable(
                name: "departments_history",
                schema: "history");

            // IF EXISTS lets these run even though dropping core.departments has already removed
            // the triggers attached to it.
            migrationBuilder.Sql(
                @"
                DROP TRIGGER IF EXISTS departments_history_populate on core.departments;
                DROP FUNCTION IF EXISTS core.departments_update;
                DROP FUNCTION IF EXISTS core.departments_history_populate;
                ");

            // Restores the text type; bigint values convert to text without loss.
            migrationBuilder.Sql("ALTER TABLE history.ledger_entry_detail_history ALTER department_id TYPE text");
            
            // Re-points ledger entry details at the earlier department table, mirroring the
            // constraint that Up removed.
            migrationBuilder.AddForeignKey(
                name: "fk_ledger_entry_details_department_department_id",
                schema: "core",
                table: "ledger_entry_details",
                column: "department_id",
                principalTable: "department",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
