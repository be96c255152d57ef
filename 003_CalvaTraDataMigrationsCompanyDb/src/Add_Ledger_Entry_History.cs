/*
 * Turns the ledger entry and ledger entry detail tables into versioned tables whose past versions
 * are kept in a history schema. Both tables move into the core schema and gain an updated_by
 * column and a valid_range timestamp range. Matching history tables are created with the same
 * columns and no keys. Each live table is then made a child of its history table through
 * PostgreSQL inheritance, so a query on a history table also returns the current rows. A BEFORE
 * UPDATE trigger stamps the new version with the acting user and a range starting now, and an
 * AFTER UPDATE OR DELETE trigger copies the old version into history with a range ending where the
 * new one starts.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NpgsqlTypes;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230713184836_Add_Ledger_Entry_History")]
    public partial class Add_Ledger_Entry_History : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The core schema must exist before the two tables are moved into it and before
            // core.solmeren_current_user is created in it.
            migrationBuilder.EnsureSchema(
                name: "core");

            // Sets the database-wide search path so that unqualified table names still resolve
            // after the tables leave their old schema, with core searched after the user's schema
            // and public. The setting applies to sessions opened afterwards. The database name is
            // wrapped in double quotes so that names with capitals or symbols still parse.
            migrationBuilder.Sql(@"DO $$ BEGIN EXECUTE 'ALTER DATABASE ""' || current_database() || '"" SET SEARCH_PATH = ""$user"", public, core;'; END$$");

            // Holds the two history tables, so it must exist before CreateTable targets it.
            migrationBuilder.EnsureSchema(
                name: "history");

            // The second argument true makes current_setting return null when solmeren.current_user was
            // never set, rather than raising an error. In that case the database role name is
            // used.
            migrationBuilder.Sql(@"CREATE OR REPLACE FUNCTION core.solmeren_current_user() RETURNS TEXT AS $$ BEGIN
    RETURN COALESCE(current_setting('solmeren.current_user', true), current_user);
END $$ LANGUAGE plpgsql;");

            // Keeps the table name and only moves the table into core, so the trigger SQL further
            // down can refer to core.ledger_entry_details.
            migrationBuilder.RenameTable(
                name: "ledger_entry_details",
                newName: "ledger_entry_details",
                newSchema: "core");

            // Moved into core for the same reason, so that core.ledger_entries in the trigger SQL
            // resolves.
            migrationBuilder.RenameTable(
                name: "ledger_entries",
                newName: "ledger_entries",
                newSchema: "core");

            // Through this default, existing rows and inserts that omit the column get the
            // session's application user. Updates are stamped by the BEFORE UPDATE trigger
            // instead, since a column default only applies on insert.
            migrationBuilder.AddColumn<string>(
                name: "updated_by",
                schema: "core",
                table: "ledger_entry_details",
                type: "text",
                nullable: true,
                defaultValueSql: "core.solmeren_current_user()");

            // The range '[now,]' has an inclusive start at the current time and no upper bound,
            // which marks the row as the current version. now() is the transaction start time, so
            // every row written in one transaction shares the same start. Rows that already exist
            // get the migration's time as their start.
            migrationBuilder.AddColumn<NpgsqlRange<DateTime>>(
                name: "valid_range",
                schema: "core",
                table: "ledger_entry_details",
                type: "tsrange",
                nullable: false,
                defaultValueSql: "concat('[', now(), ',]')::tsrange");

            // The old annotation is identity-by-default and the new column carries none, so this
            // step removes database value generation from id.
            migrationBuilder.AlterColumn<long>(
                name: "id",
                schema: "core",
                table: "ledger_entry_details",
                type: "bigint",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "bigint")
                .OldAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);

            // Same user stamp as on the detail table. It must be added before the INHERIT step,
            // which needs every parent column to exist in the child with a matching type.
            migrationBuilder.AddColumn<string>(
                name: "updated_by",
                schema: "core",
                table: "ledger_entries",
                type: "text",
                nullable: true,
                defaultValueSql: "core.solmeren_current_user()");

            // Same open-ended current-version range as on the detail table, also required by the
            // INHERIT step below.
            migrationBuilder.AddColumn<NpgsqlRange<DateTime>>(
                name: "valid_range",
                schema: "core",
                table: "ledger_entries",
                type: "tsrange",
                nullable: false,
                defaultValueSql: "concat('[', now(), ',]')::tsrange");

            // Same identity change as for the detail table's id.
            migrationBuilder.AlterColumn<long>(
                name: "id",
                schema: "core",
                table: "ledger_entries",
                type: "bigint",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "bigint")
                .OldAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);

            // Mirrors the columns of core.ledger_entry_details, including the two new ones, with
            // matching names and types, which INHERIT requires. The empty constraints block leaves
            // out a primary key, so the same id can appear once for each stored version.
            migrationBuilder.CreateTable(
                name: "ledger_entry_detail_history",
                schema: "history",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    ledger_entry_id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    department_id = table.Column<string>(type: "text", nullable: true),
                    location_id = table.Column<string>(type: "text", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    payroll_category_id = table.Column<string>(type: "text", nullable: true),
                    serial_number_id = table.Column<string>(type: "text", nullable: true),
                    debit_amount = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    credit_amount = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    unit = table.Column<string>(type: "text", nullable: true),
                    price = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    comment = table.Column<string>(type: "text", nullable: true),
                    tags = table.Column<string>(type: "text", nullable: true),
                    bank_statement_id = table.Column<long>(type: "bigint", nullable: true),
                    bill_detail_id = table.Column<long>(type: "bigint", nullable: true),
                    is_internal = table.Column<bool>(type: "boolean", nullable: false),
                    updated_by = table.Column<string>(type: "text", nullable: true, defaultValueSql: "core.solmeren_current_user()"),
                    valid_range = table.Column<NpgsqlRange<DateTime>>(type: "tsrange", nullable: false, defaultValueSql: "concat('[', now(), ',]')::tsrange")
                },
                constraints: table =>
                {
                });

            // Mirror of core.ledger_entries for its past versions. Like the detail history table
            // it has no key, so one id can have many rows.
            migrationBuilder.CreateTable(
                name: "ledger_entry_history",
                schema: "history",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateOnly>(type: "date", nullable: false),
                    pay_period_end = table.Column<DateOnly>(type: "date", nullable: true),
                    transaction_type = table.Column<string>(type: "text", nullable: false),
                    check_num = table.Column<string>(type: "text", nullable: true),
                    sequence_id = table.Column<string>(type: "text", nullable: true),
                    external_id = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<string>(type: "text", nullable: true),
                    name_id = table.Column<string>(type: "text", nullable: true),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    employee_id = table.Column<string>(type: "text", nullable: true),
                    updated_by = table.Column<string>(type: "text", nullable: true, defaultValueSql: "core.solmeren_current_user()"),
                    valid_range = table.Column<NpgsqlRange<DateTime>>(type: "tsrange", nullable: false, defaultValueSql: "concat('[', now(), ',]')::tsrange")
                },
                constraints: table =>
                {
                });

            // Lets the past detail lines of one ledger entry be found by ledger_entry_id.
            migrationBuilder.CreateIndex(
                name: "ix_ledger_entry_detail_history_ledger_entry_id",
                schema: "history",
                table: "ledger_entry_detail_history",
                column: "ledger_entry_id");

            // With inheritance, a plain SELECT on history.ledger_entry_history returns both the
            // stored past versions and the live rows of core.ledger_entries. Adding ONLY limits
            // the result to the history rows.
            migrationBuilder.Sql(@"ALTER TABLE core.ledger_entries INHERIT history.ledger_entry_history;");

			// The BEFORE trigger gives the new version the range [T,] and the acting user. The
			// AFTER trigger then reads T as LOWER(new.valid_range) and stores the old version with
			// [A,T), so consecutive versions meet without a gap or overlap. For example, a row
			// created at A and updated at T leaves [A,T) in history and [T,] live. On a delete at
			// D there is no new row, so the function writes a marker [D,D] and then falls through
			// to the second insert, which stores the last version as [A,D). History rows take
			// updated_by from the user making the change.
			migrationBuilder.Sql(@"CREATE OR REPLACE FUNCTION core.ledger_entries_update() RETURNS trigger AS
$$ BEGIN
    new.updated_by = core.solmeren_current_user();
    new.valid_range = concat('[', now(), ',]')::tsrange;
    RETURN new;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER ledger_entries_update
    BEFORE UPDATE
    ON core.ledger_entries
    FOR EACH ROW
EXECUTE PROCEDURE core.ledger_entries_update();

CREATE OR REPLACE FUNCTION core.ledger_entries_history_populate() RETURNS trigger AS
$$
DECLARE
    validEnd timestamp;
BEGIN
    IF (TG_OP = 'DELETE') THEN
        validEnd = NOW()::timestamp;
        INSERT INTO history.ledger_entry_history (id,check_num,customer_id,date,employee_id,external_id,name_id,pay_period_end,sequence_id,status,transaction_type,vendor_id,updated_by,valid_range)
        VALUES (old.id,old.check_num,old.customer_id,old.date,old.employee_id,old.external_id,old.name_id,old.pay_period_end,old.sequence_id,old.status,old.transaction_type,old.vendor_id,core.solmeren_current_user(),
            --The record of the deletion has the same start and end time so it can be easily identified.
            concat('[', validEnd, ',', validEnd, ']')::tsrange);
    ELSE
        validEnd = LOWER(new.valid_range);
    END IF;
    
    INSERT INTO history.ledger_entry_history (id,check_num,customer_id,date,employee_id,external_id,name_id,pay_period_end,sequence_id,status,transaction_type,vendor_id,updated_by,valid_range)
    VALUES (old.id,old.check_num,old.customer_id,old.date,old.employee_id,old.external_id,old.name_id,old.pay_period_end,old.sequence_id,old.status,old.transaction_type,old.vendor_id,core.solmeren_current_user(),
            -- Note that the end range isn't inclusive of the validEnd date.
            concat('[', lower(old.valid_range), ',', validEnd, ')')::tsrange);
    RETURN new;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER ledger_entries_history_populate
    AFTER UPDATE OR DELETE
    ON core.ledger_entries
    FOR EACH ROW
EXECUTE PROCEDURE core.ledger_entries_history_populate();");

			// Same inheritance link for detail lines. The column list must still match the parent
			// for this statement to succeed.
			migrationBuilder.Sql(@"ALTER TABLE core.ledger_entry_details INHERIT history.ledger_entry_detail_history;");

			// Same pair of triggers as for ledger entries, copying every detail column, with the
			// same range arithmetic and the same double insert on delete. A column added to these
			// tables later is only captured in history if it is also added to both INSERT lists
			// here.
			migrationBuilder.Sql(@"CREATE OR REPLACE FUNCTION core.ledger_entry_details_update() RETURNS trigger AS
$$ BEGIN
    new.updated_by = core.solmeren_current_user();
    new.valid_range = concat('[', now(), ',]')::tsrange;
    RETURN new;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER ledger_entry_details_update
    BEFORE UPDATE
    ON core.ledger_entry_details
    FOR EACH ROW
EXECUTE PROCEDURE core.ledger_entry_details_update();

CREATE OR REPLACE FUNCTION core.ledger_entry_details_history_populate() RETURNS trigger AS
$$
DECLARE
    validEnd timestamp;
BEGIN
    IF (TG_OP = 'DELETE') THEN
        validEnd = NOW()::timestamp;
        INSERT INTO history.ledger_entry_detail_history (id,bank_statement_id,bill_detail_id,comment,credit_amount,debit_amount,department_id,gl_account_id,is_internal,job_id,ledger_entry_id,line_num,location_id,payroll_category_id,price,quantity,serial_number_id,tags,unit,updated_by,valid_range)
        VALUES (old.id,old.bank_statement_id,old.bill_detail_id,old.comment,old.credit_amount,old.debit_amount,old.department_id,old.gl_account_id,old.is_internal,old.job_id,old.ledger_entry_id,old.line_num,old.location_id,old.payroll_category_id,old.price,old.quantity,old.serial_number_id,old.tags,old.unit,core.solmeren_current_user(),
                --The record of the deletion has the same start and end time so it can be easily identified.
                concat('[', validEnd, ',', validEnd, ']')::tsrange);
    ELSE
        validEnd = LOWER(new.valid_range);
    END IF;
    
    INSERT INTO history.ledger_entry_detail_history (id,bank_statement_id,bill_detail_id,comment,credit_amount,debit_amount,department_id,gl_account_id,is_internal,job_id,ledger_entry_id,line_num,location_id,payroll_category_id,price,quantity,serial_number_id,tags,unit,updated_by,valid_range)
    VALUES (old.id,old.bank_statement_id,old.bill_detail_id,old.comment,old.credit_amount,old.debit_amount,old.department_id,old.gl_account_id,old.is_internal,old.job_id,old.ledger_entry_id,old.line_num,old.location_id,old.payroll_category_id,old.price,old.quantity,old.serial_number_id,old.tags,old.unit,core.solmeren_current_user(),
            -- Note that the end range isn't inclusive of the validEnd date.
            concat('[', lower(old.valid_range), ',', validEnd, ')')::tsrange);
    RETURN new;
END;
$$ LANGUAGE plpgsql;

CREATE TRIGGER ledger_entry_details_history_populate
    AFTER UPDATE OR DELETE
    ON core.ledger_entry_details
    FOR EACH ROW
EXECUTE PROCEDURE core.ledger_entry_details_history_populate();");
		}
    }
}
