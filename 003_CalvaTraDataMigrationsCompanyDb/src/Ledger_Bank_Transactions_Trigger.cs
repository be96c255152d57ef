/*
 * Migrates the company database so that each row change in ledger_bank_transactions is announced
 * on the PostgreSQL data_change notification channel with a composite key. It also adds three
 * lookup indexes on job and customer. Down reverses the steps, putting back the trigger that calls
 * data_change_notification_id before it drops the new function.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Migration("20221007205648_Ledger_Bank_Transactions_Trigger")]
    public partial class Ledger_Bank_Transactions_Trigger : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateIndex(
                name: "ix_job_customer_id",
                table: "job",
                column: "customer_id");

            migrationBuilder.CreateIndex(
                name: "ix_job_zip_code_id",
                table: "job",
                column: "zip_code_id");

            migrationBuilder.CreateIndex(
                name: "ix_customer_ship_to_name_id",
                table: "customer",
                column: "ship_to_name_id");

            // The function builds a JSON payload holding the table, the operation and an Ids
            // object made from alternating name and value pairs. On DELETE the values come from
            // the old row, otherwise from the new row. For arguments id, ledger, ledger_type and a
            // row with id 7, ledger 3, ledger_type 1, Ids becomes
            // {"id":"7","ledger":"3","ledger_type":"1"}, with every value cast to text.
            migrationBuilder.Sql(
                @"-- data_change_notification_composite_id(variadic text)
CREATE OR REPLACE FUNCTION data_change_notification_composite_id()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS
$BODY$
DECLARE
    notification JSON;
    data         TEXT[];
    field        TEXT;
    fieldVal     TEXT;
BEGIN
    -- Loop over the passed in field names.
    FOREACH field IN ARRAY tg_argv
        LOOP
            -- Get the value of the field from the row. 
            IF (tg_op = 'DELETE') THEN
                EXECUTE format('SELECT $1.%I::TEXT', field) INTO fieldVal USING old;
            ELSE
                EXECUTE format('SELECT $1.%I::TEXT', field) INTO fieldVal USING new;  
            END IF;
            
            -- Append the field name and value to the data.
            data := data || field || fieldVal;

        END LOOP;

    notification = json_build_object(
            'Table', TG_TABLE_NAME,
            'Action', TG_OP,
            'Ids', json_object(data));

    PERFORM pg_notify('data_change', notification::TEXT);
    RETURN NEW;
END;
$BODY$;
"
            );
            
             // The existing trigger is dropped first so the CREATE TRIGGER below does not fail on
             // a name clash. IF EXISTS lets this step run when no such trigger is present.
             migrationBuilder.Sql(
                @"DROP TRIGGER IF EXISTS update_ledger_bank_transaction ON ledger_bank_transactions;"
            );
             // The argument order sets the key order in Ids. Each name must be a column of
             // ledger_bank_transactions, or the function's EXECUTE fails when a row changes.
             migrationBuilder.Sql(
                 @"CREATE TRIGGER update_ledger_bank_transaction
    AFTER INSERT OR UPDATE OR DELETE
    ON ledger_bank_transactions
    FOR EACH ROW
EXECUTE FUNCTION data_change_notification_composite_id('id', 'ledger', 'ledger_type');"
                );
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(
                @"DROP TRIGGER IF EXISTS update_ledger_bank_transaction ON ledger_bank_transactions;"
            );
            
            // This restores the trigger on the single-id function, which must still exist in the
            // database.
            migrationBuilder.Sql(
                @"
CREATE TRIGGER update_ledger_bank_transaction
    AFTER INSERT OR UPDATE OR DELETE
    ON ledger_bank_transactions
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
"
            );
            
            // This runs after the trigger has been recreated, because PostgreSQL will not drop a
            // function that a trigger still depends on.
            migrationBuilder.Sql(@"DROP FUNCTION IF EXISTS data_change_notification_composite_id;");
            
            // These index drops mirror the index creations in Up.
            migrationBuilder.DropIndex(
                name: "ix_job_customer_id",
                table: "job");

            migrationBuilder.DropIndex(
                name: "ix_job_zip_code_id",
                table: "job");

            migrationBuilder.DropIndex(
                name: "ix_customer_ship_to_name_id",
                table: "customer");
        }
    }
}
