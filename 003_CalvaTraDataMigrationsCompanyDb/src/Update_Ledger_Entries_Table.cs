/*
 * Migration for the company database that brings the history tables and their audit triggers in
 * line with new ledger entry columns. Up renames and adds columns in the history schema, makes
 * gl_account_id nullable, and indexes and constrains core.ledger_entries.zip_code_id. It then
 * drops and recreates the update and history-populate trigger pairs on core.ledger_entries and
 * core.ledger_entry_details so their INSERT column lists match, and creates a snowflake_id
 * generator. Down undoes each step and recreates the triggers with the earlier column lists. On
 * each table the triggers work as a pair: the BEFORE UPDATE trigger stamps the new row, and the
 * AFTER UPDATE OR DELETE trigger copies the old row into history.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Core.Configuration.Database;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb;

[DbContext(typeof(CompanyDbContext))]
[Migration("20230829151549_Update_Ledger_Entries_Table")]
public partial class Update_Ledger_Entries_Table: Microsoft.EntityFrameworkCore.Migrations.Migration 
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Both renames must take effect before the recreated history triggers fire, because their
        // new INSERT column lists name check_number and bill_id.
        migrationBuilder.RenameColumn(
            name: "check_num",
            table: "ledger_entry_history",
            newName: "check_number",
            schema: "history");

        migrationBuilder.RenameColumn(
            name: "bill_detail_id",
            table: "ledger_entry_detail_history",
            newName: "bill_id",
            schema: "history");

        // All new history columns are nullable text with no default, so existing history rows
        // simply get NULL in them.
        migrationBuilder.AddColumn<string>(
            name: "address_name",
            table: "ledger_entry_history",
            type: "text",
            schema: "history",
            nullable: true);

        migrationBuilder.AddColumn<string>(
            name: "attention",
            table: "ledger_entry_history",
            type: "text",
            schema: "history",
            nullable: true);

        migrationBuilder.AddColumn<string>(
            name: "zip_ext",
            table: "ledger_entry_history",
            type: "text",
            schema: "history",
            nullable: true);

        migrationBuilder.AddColumn<string>(
            name: "memo",
            table: "ledger_entry_history",
            type: "text",
            schema: "history",
            nullable: true);

        migrationBuilder.AddColumn<string>(
            name: "street_address",
            table: "ledger_entry_history",
            type: "text",
            schema: "history",
            nullable: true);

        // The recreated ledger_entries trigger copies old.zip_code_id into this column, so every
        // live column it reads needs a counterpart in the history table.
        migrationBuilder.AddColumn<string>(
            name: "zip_code_id",
            table: "ledger_entry_history",
            type: "text",
            schema: "history",
            nullable: true);

        // Dropping NOT NULL lets a history insert with a NULL gl_account_id succeed; a not-null
        // violation inside the AFTER trigger would otherwise abort the update or delete that fired
        // it.
        migrationBuilder.AlterColumn<long>(
            name: "gl_account_id",
            table: "ledger_entry_detail_history",
            type: "bigint",
            schema: "history",
            nullable: true,
            oldClrType: typeof(long),
            oldType: "bigint");

        // Added so the detail history table has every column the recreated ledger_entry_details
        // trigger copies, alongside the bill_id rename above.
        migrationBuilder.AddColumn<string>(
            name: "ach_info",
            table: "ledger_entry_detail_history",
            type: "text",
            schema: "history",
            nullable: true);

        // The index on the referencing column serves lookups by zip code and the foreign key
        // checks made when zip_code rows are deleted; both statements require zip_code_id to
        // already exist on core.ledger_entries.
        migrationBuilder.CreateIndex(
            name: "ix_ledger_entries_zip_code_id",
            table: "ledger_entries",
            column: "zip_code_id",
            schema: "core");

        // Restrict makes deleting a zip_code row fail while any ledger entry still references it.
        migrationBuilder.AddForeignKey(
            name: "fk_ledger_entries_zip_code_zip_code_id",
            table: "ledger_entries",
            column: "zip_code_id",
            principalTable: "zip_code",
            schema: "core",
            principalColumn: "id",
            onDelete: ReferentialAction.Restrict);

        // These DROP statements have no IF EXISTS, so Up fails if any of the objects is absent;
        // each trigger is dropped before its function because PostgreSQL refuses to drop a
        // function a trigger still depends on.
        migrationBuilder.Sql(
                        @"DROP TRIGGER ledger_entries_update ON core.ledger_entries;
DROP FUNCTION core.ledger_entries_update;
DROP TRIGGER ledger_entries_history_populate ON core.ledger_entries;
DROP FUNCTION core.ledger_entries_history_populate");

        // The BEFORE UPDATE trigger rewrites valid_range to start at now() with no upper bound,
        // and the AFTER trigger reads that lower bound as the end of the superseded version, so
        // history ranges meet without gaps. Example: a row valid from 10:00 and updated at 12:00
        // leaves the live row at [12:00,) and writes [10:00,12:00) to history; deleting it at
        // 12:00 instead writes that same row plus a [12:00,12:00] marker. PostgreSQL ignores an
        // AFTER trigger's return value, and new is NULL on delete.
        migrationBuilder.Sql(
                        @"CREATE FUNCTION core.ledger_entries_update() RETURNS trigger AS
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

CREATE FUNCTION core.ledger_entries_history_populate() RETURNS trigger AS
$$
DECLARE
    validEnd timestamp;
BEGIN
    IF (TG_OP = 'DELETE') THEN
        validEnd = NOW()::timestamp;
        INSERT INTO history.ledger_entry_history (address_name,attention,check_number,customer_id,date,employee_id,external_id,id,memo,name_id,pay_period_end,sequence_id,status,street_address,transaction_type,vendor_id,zip_code_id,zip_ext,updated_by,valid_range)
        VALUES (old.address_name,old.attention,old.check_number,old.customer_id,old.date,old.employee_id,old.external_id,old.id,old.memo,old.name_id,old.pay_period_end,old.sequence_id,old.status,old.street_address,old.transaction_type,old.vendor_id,old.zip_code_id,old.zip_ext, core.solmeren_current_user(), 
                --The record of the deletion has the same start and end time so it can be easily identified.
                concat('[', validEnd, ',', validEnd, ']')::tsrange);
    ELSE
        validEnd = LOWER(new.valid_range);
    END IF;
    
    INSERT INTO history.ledger_entry_history (address_name,attention,check_number,customer_id,date,employee_id,external_id,id,memo,name_id,pay_period_end,sequence_id,status,street_address,transaction_type,vendor_id,zip_code_id,zip_ext,updated_by,valid_range)
    VALUES (old.address_name,old.attention,old.check_number,old.customer_id,old.date,old.employee_id,old.external_id,old.id,old.memo,old.name_id,old.pay_period_end,old.sequence_id,old.status,old.street_address,old.transaction_type,old.vendor_id,old.zip_code_id,old.zip_ext, core.solmeren_current_user(),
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

        // Same drop-then-create sequence for ledger_entry_details, again removing each trigger
        // before its function.
        migrationBuilder.Sql(
                        @"DROP TRIGGER ledger_entry_details_update ON core.ledger_entry_details;
DROP FUNCTION core.ledger_entry_details_update;
DROP TRIGGER ledger_entry_details_history_populate ON core.ledger_entry_details;
DROP FUNCTION core.ledger_entry_details_history_populate");

        // Mirrors the ledger_entries pair, except that the history INSERT copies detail columns,
        // now including ach_info and bill_id; a listed column missing from either
        // core.ledger_entry_details or the history table makes every update or delete on the
        // details table fail when the trigger runs.
        migrationBuilder.Sql(
                        @"CREATE FUNCTION core.ledger_entry_details_update() RETURNS trigger AS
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

CREATE FUNCTION core.ledger_entry_details_history_populate() RETURNS trigger AS
$$
DECLARE
    validEnd timestamp;
BEGIN
    IF (TG_OP = 'DELETE') THEN
        validEnd = NOW()::timestamp;
        INSERT INTO history.ledger_entry_detail_history (ach_info,bank_statement_id,bill_id,comment,credit_amount,debit_amount,department_id,gl_account_id,id,is_internal,job_id,ledger_entry_id,line_num,location_id,payroll_category_id,price,quantity,serial_number_id,tags,unit,updated_by,valid_range)
        VALUES (old.ach_info,old.bank_statement_id,old.bill_id,old.comment,old.credit_amount,old.debit_amount,old.department_id,old.gl_account_id,old.id,old.is_internal,old.job_id,old.ledger_entry_id,old.line_num,old.location_id,old.payroll_category_id,old.price,old.quantity,old.serial_number_id,old.tags,old.unit, core.solmeren_current_user(), 
                --The record of the deletion has the same start and end time so it can be easily identified.
                concat('[', validEnd, ',', validEnd, ']')::tsrange);
    ELSE
        validEnd = LOWER(new.valid_range);
    END IF;
    
    INSERT INTO history.ledger_entry_detail_history (ach_info,bank_statement_id,bill_id,comment,credit_amount,debit_amount,department_id,gl_account_id,id,is_internal,job_id,ledger_entry_id,line_num,location_id,payroll_category_id,price,quantity,serial_number_id,tags,unit,updated_by,valid_range)
    VALUES (old.ach_info,old.bank_statement_id,old.bill_id,old.comment,old.credit_amount,old.debit_amount,old.department_id,old.gl_account_id,old.id,old.is_internal,old.job_id,old.ledger_entry_id,old.line_num,old.location_id,old.payroll_category_id,old.price,old.quantity,old.serial_number_id,old.tags,old.unit, core.solmeren_current_user(),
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

        // Builds 64-bit ids by shifting milliseconds since our_epoch left by 22 bits, placing
        // shard_id from bit 12 upward, and putting a counter in the low bits. The counter is taken
        // modulo 2047, keeping it in 0..2046, and CYCLE makes the int sequence wrap instead of
        // raising an error when exhausted. Example: 1000 ms after the epoch with seq_id 5 gives
        // (1000 << 22) | 5 = 4194304005; with shard_id 0 the shard bits add nothing.
        // clock_timestamp, unlike now(), advances within a transaction.
        migrationBuilder.Sql(
                        @"CREATE SEQUENCE IF NOT EXISTS core.snowflake_id_sequence AS int CYCLE;
CREATE OR REPLACE FUNCTION core.snowflake_id(out result bigint) AS
$$
DECLARE
    -- 2015-01-01 00:00:00-00:00
    our_epoch  bigint := 1420070400000;
    seq_id     bigint;
    now_millis bigint;
    -- The database will be shard 0.
    shard_id   int    := 0;
BEGIN
    SELECT NEXTVAL('core.snowflake_id_sequence') % 2047 INTO seq_id;

    SELECT FLOOR(EXTRACT(EPOCH FROM clock_timestamp()) * 1000) INTO now_millis;
    result := (now_millis - our_epoch) << 22;
    result := result | (shard_id << 12);
    result := result | (seq_id);

END;
$$ LANGUAGE plpgsql;");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Reverses Up's order, removing the constraint before the index.
        migrationBuilder.DropForeignKey(
            name: "fk_ledger_entries_zip_code_zip_code_id",
            table: "ledger_entries",
            schema: "core");

        migrationBuilder.DropIndex(
            name: "ix_ledger_entries_zip_code_id",
            table: "ledger_entries",
            schema: "core");

        // Dropping these history columns discards any values the triggers have copied into them
        // since Up ran.
        migrationBuilder.DropColumn(
            name: "address_name",
            table: "ledger_entry_history",
            schema: "history");

        migrationBuilder.DropColumn(
            name: "attention",
            table: "ledger_entry_history",
            schema: "history");

        migrationBuilder.DropColumn(
            name: "zip_ext",
            table: "ledger_entry_history",
            schema: "history");

        migrationBuilder.DropColumn(
            name: "memo",
            table: "ledger_entry_history",
            schema: "history");

        migrationBuilder.DropColumn(
            name: "street_address",
            table: "ledger_entry_history",
            schema: "history");

        migrationBuilder.DropColumn(
            name: "zip_code_id",
            table: "ledger_entry_history",
            schema: "history");

        migrationBuilder.DropColumn(
            name: "ach_info",
            table: "ledger_entry_detail_history",
            schema: "history");

        // These renames restore check_num and bill_detail_id, the names the triggers recreated by
        // Down insert into.
        migrationBuilder.RenameColumn(
            name: "check_number",
            table: "ledger_entry_history",
            newName: "check_num",
            schema: "history");

        migrationBuilder.RenameColumn(
            name: "bill_id",
            table: "ledger_entry_detail_history",
            newName: "bill_detail_id",
            schema: "history");

        // Restores NOT NULL on gl_account_id, with 0 as the column default, reversing Up's change.
        migrationBuilder.AlterColumn<long>(
            name: "gl_account_id",
            table: "ledger_entry_detail_history",
            type: "bigint",
            schema: "history",
            nullable: false,
            defaultValue: 0L,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: true);

        // IF EXISTS keeps these drops from failing when the sequence or function is already gone.
        migrationBuilder.Sql(
            @"DROP SEQUENCE IF EXISTS core.snowflake_id_sequence;
DROP FUNCTION IF EXISTS core.snowflake_id(out bigint);");
    
        // As in Up, both trigger pairs are dropped and recreated, this time so the history INSERT
        // lists return to the earlier columns.
        migrationBuilder.Sql(
                        @"DROP TRIGGER ledger_entries_update ON core.ledger_entries;
DROP FUNCTION core.ledger_entries_update;
DROP TRIGGER ledger_entries_history_populate ON core.ledger_entries;
DROP FUNCTION core.ledger_entries_history_populate");

        // This version copies only the columns the history table keeps after Down, using check_num
        // and leaving out the address, attention, memo and zip fields; the BEFORE UPDATE function
        // is the same as in Up.
        migrationBuilder.Sql(
                        @"CREATE FUNCTION core.ledger_entries_update() RETURNS trigger AS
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

CREATE FUNCTION core.ledger_entries_history_populate() RETURNS trigger AS
$$
DECLARE
    validEnd timestamp;
BEGIN
    IF (TG_OP = 'DELETE') THEN
        validEnd = NOW()::timestamp;
        INSERT INTO history.ledger_entry_history (check_num,customer_id,date,employee_id,external_id,id,name_id,pay_period_end,sequence_id,status,transaction_type,vendor_id,updated_by,valid_range)
        VALUES (old.check_num,old.customer_id,old.date,old.employee_id,old.external_id,old.id,old.name_id,old.pay_period_end,old.sequence_id,old.status,old.transaction_type,old.vendor_id, core.solmeren_current_user(), 
                --The record of the deletion has the same start and end time so it can be easily identified.
                concat('[', validEnd, ',', validEnd, ']')::tsrange);
    ELSE
        validEnd = LOWER(new.valid_range);
    END IF;
    
    INSERT INTO history.ledger_entry_history (check_num,customer_id,date,employee_id,external_id,id,name_id,pay_period_end,sequence_id,status,transaction_type,vendor_id,updated_by,valid_range)
    VALUES (old.check_num,old.customer_id,old.date,old.employee_id,old.external_id,old.id,old.name_id,old.pay_period_end,old.sequence_id,old.status,old.transaction_type,old.vendor_id, core.solmeren_current_user(),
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

        // Runs after the column reversals above, so the detail trigger recreated next targets the
        // restored names.
        migrationBuilder.Sql(
                        @"DROP TRIGGER ledger_entry_details_update ON core.ledger_entry_details;
DROP FUNCTION core.ledger_entry_details_update;
DROP TRIGGER ledger_entry_details_history_populate ON core.ledger_entry_details;
DROP FUNCTION core.ledger_entry_details_history_populate");

        // Detail version with bill_detail_id in place of bill_id and no ach_info, matching the
        // reverted ledger_entry_detail_history columns.
        migrationBuilder.Sql(
                        @"CREATE FUNCTION core.ledger_entry_details_update() RETURNS trigger AS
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

CREATE FUNCTION core.ledger_entry_details_history_populate() RETURNS trigger AS
$$
DECLARE
    validEnd timestamp;
BEGIN
    IF (TG_OP = 'DELETE') THEN
        validEnd = NOW()::timestamp;
        INSERT INTO history.ledger_entry_detail_history (bank_statement_id,bill_detail_id,comment,credit_amount,debit_amount,department_id,gl_account_id,id,is_internal,job_id,ledger_entry_id,line_num,location_id,payroll_category_id,price,quantity,serial_number_id,tags,unit,updated_by,valid_range)
        VALUES (old.bank_statement_id,old.bill_detail_id,old.comment,old.credit_amount,old.debit_amount,old.department_id,old.gl_account_id,old.id,old.is_internal,old.job_id,old.ledger_entry_id,old.line_num,old.location_id,old.payroll_category_id,old.price,old.quantity,old.serial_number_id,old.tags,old.unit, core.solmeren_current_user(), 
                --The record of the deletion has the same start and end time so it can be easily identified.
                concat('[', validEnd, ',', validEnd, ']')::tsrange);
    ELSE
        validEnd = LOWER(new.valid_range);
    END IF;
    
    INSERT INTO history.ledger_entry_detail_history (bank_statement_id,bill_detail_id,comment,credit_amount,debit_amount,department_id,gl_account_id,id,is_internal,job_id,ledger_entry_id,line_num,location_id,payroll_category_id,price,quantity,serial_number_id,tags,unit,updated_by,valid_range)
    VALUES (old.bank_statement_id,old.bill_detail_id,old.comment,old.credit_amount,old.debit_amount,old.department_id,old.gl_account_id,old.id,old.is_internal,old.job_id,old.ledger_entry_id,old.line_num,old.location_id,old.payroll_category_id,old.price,old.quantity,old.serial_number_id,old.tags,old.unit, core.solmeren_current_user(),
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
