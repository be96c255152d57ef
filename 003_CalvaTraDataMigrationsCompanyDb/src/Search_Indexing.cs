/*
 * Moves the existing per-entity search-term tables into a new "search" schema, adds term tables
 * for invoices and work orders, and replaces the old per-table search trigger functions with one
 * generic trigger function. That function records each row change as a (table, operation, id)
 * entry in search.search_queue. A second trigger then announces each new queue row on the
 * PostgreSQL channel 'search_index' as JSON. The steps depend on their order. The schema must
 * exist before tables move into it. Functions must exist before triggers reference them. Old
 * triggers must go before their functions. The backfill runs before the queue trigger is attached.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230302183552_Search_Indexing")]
    public partial class Search_Indexing : Migration
    {
        /// <summary>
        /// Runs the statements strictly top to bottom, each mostly depending on objects created or
        /// removed by an earlier one.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // RenameTable with a newSchema fails unless the target schema exists, so this must
            // come first.
            migrationBuilder.EnsureSchema(
                name: "search");

            // Keeping the same name and giving only newSchema moves the table, with its rows, into
            // the search schema rather than renaming it.
            migrationBuilder.RenameTable(
                name: "zip_code_search_terms",
                newName: "zip_code_search_terms",
                newSchema: "search");

            migrationBuilder.RenameTable(
                name: "vendor_search_terms",
                newName: "vendor_search_terms",
                newSchema: "search");

            migrationBuilder.RenameTable(
                name: "salesperson_search_terms",
                newName: "salesperson_search_terms",
                newSchema: "search");

            migrationBuilder.RenameTable(
                name: "name_search_terms",
                newName: "name_search_terms",
                newSchema: "search");

            migrationBuilder.RenameTable(
                name: "employee_search_terms",
                newName: "employee_search_terms",
                newSchema: "search");

            migrationBuilder.RenameTable(
                name: "customer_search_terms",
                newName: "customer_search_terms",
                newSchema: "search");

            // Holds one row of search text per invoice id, in the same id/terms shape as the moved
            // tables.
            migrationBuilder.CreateTable(
                name: "invoice_search_terms",
                schema: "search",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_invoice_search_terms", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "work_order_search_terms",
                schema: "search",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_search_terms", x => x.id);
                });

            // Every column is text, so the numeric ids written by the triggers and the backfill
            // are stored as their text form.
            migrationBuilder.CreateTable(
                name: "search_queue",
                schema: "search",
                columns: table => new
                {
                    table_name = table.Column<string>(type: "text", nullable: false),
                    action = table.Column<string>(type: "text", nullable: false),
                    entity_id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows only one pending entry per table, operation and
                    // entity; for example, two updates to customer 42 leave a single ('customer',
                    // 'UPDATE', '42') row.
                    table.PrimaryKey("pk_search_queue", x => new { x.table_name, x.action, x.entity_id });
                });

            migrationBuilder.CreateIndex(
                name: "ix_search_queue_table_name_action_entity_id",
                schema: "search",
                table: "search_queue",
                columns: new[] { "table_name", "action", "entity_id" },
                unique: true);

            // Fires for each inserted queue row, building a JSON object such as
            // {"Table":"invoice","Action":"UPDATE","EntityId":"7"} and sending it as text to
            // listeners on 'search_index'; PostgreSQL delivers it when the inserting transaction
            // commits.
            migrationBuilder.Sql(@"
CREATE FUNCTION search.search_index_notification()
    RETURNS TRIGGER
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS
$BODY$
DECLARE
    notification JSON;
BEGIN
    notification = JSON_BUILD_OBJECT(
            'Table', NEW.table_name,
            'Action', NEW.action,
            'EntityId', NEW.entity_id);

    PERFORM pg_notify('search_index', notification::TEXT);
    RETURN NEW;
END
$BODY$;
");

            // TG_TABLE_NAME gives the bare table name and TG_OP gives 'INSERT', 'UPDATE' or
            // 'DELETE'. NEW is null on delete, so the id is then taken from OLD. Every table using
            // this trigger therefore needs an id column. ON CONFLICT DO NOTHING means a repeated
            // change inserts nothing, so it also sends no second notification.
            migrationBuilder.Sql(@"
CREATE FUNCTION search.search_queue_push()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    VOLATILE NOT LEAKPROOF 
AS $BODY$
    BEGIN
    INSERT INTO search.search_queue (table_name, action, entity_id)
        VALUES (TG_TABLE_NAME, TG_OP, (CASE WHEN TG_OP = 'DELETE' THEN old.id ELSE new.id END))
        ON CONFLICT DO NOTHING;
    RETURN NEW;
END
$BODY$;
            ");

            //Remove old triggers
            migrationBuilder.Sql("DROP TRIGGER customer_search_update_trigger ON customer;");
            // Each old trigger is dropped because a trigger of the same name is created on the
            // same table below, and CREATE TRIGGER fails when that name already exists.
            migrationBuilder.Sql("DROP TRIGGER vendor_search_update_trigger ON vendor;");
            migrationBuilder.Sql("DROP TRIGGER employee_search_update_trigger ON employee;");
            migrationBuilder.Sql("DROP TRIGGER name_search_update_trigger ON name;");
            migrationBuilder.Sql("DROP TRIGGER zip_code_search_update_trigger ON zip_code;");
            migrationBuilder.Sql("DROP TRIGGER salesperson_search_update_trigger ON salesperson;");

            //Set up new triggers
            migrationBuilder.Sql(@"
CREATE TRIGGER customer_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON customer FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER vendor_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON vendor FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER employee_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON employee FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER name_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON name FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER zip_code_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON zip_code FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER invoice_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON invoice FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER invoice_detail_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON invoice_detail FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER work_order_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON work_order FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER work_order_detail_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON work_order_detail FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER salesperson_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON salesperson FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();
");

            //Drop old functions
            migrationBuilder.Sql("DROP FUNCTION customer_search_update();");
            // The functions are dropped only after the triggers that used them are gone, since
            // PostgreSQL refuses to drop a function a trigger still depends on without CASCADE.
            migrationBuilder.Sql("DROP FUNCTION vendor_search_update();");
            migrationBuilder.Sql("DROP FUNCTION employee_search_update();");
            migrationBuilder.Sql("DROP FUNCTION name_search_update();");
            migrationBuilder.Sql("DROP FUNCTION zip_code_search_update();");
            migrationBuilder.Sql("DROP FUNCTION salesperson_search_update();");
            // These functions take a row-type argument, and DROP FUNCTION must name that argument
            // type to find the right function.
            migrationBuilder.Sql("DROP FUNCTION compile_zip_code_search_terms(zip_code);");
            migrationBuilder.Sql("DROP FUNCTION compile_customer_search_terms(customer);");
            migrationBuilder.Sql("DROP FUNCTION compile_vendor_search_terms(vendor);");
            migrationBuilder.Sql("DROP FUNCTION compile_employee_search_terms(employee);");
            migrationBuilder.Sql("DROP FUNCTION compile_name_search_terms(public.name);");
            migrationBuilder.Sql("DROP FUNCTION compile_salesperson_search_terms(salesperson);");

            // Queues every existing invoice with the action 'Reindex', which differs from any
            // TG_OP value. Because the notification trigger is not yet attached, these bulk rows
            // send no notifications.
            migrationBuilder.Sql(@"INSERT INTO search.search_queue (table_name, action, entity_id) 
SELECT 'invoice', 'Reindex', id FROM public.invoice");
            // Work orders are backfilled the same way. After this the queue trigger is created, so
            // only later queue inserts trigger notifications.
            migrationBuilder.Sql(@"INSERT INTO search.search_queue (table_name, action, entity_id) 
SELECT 'work_order', 'Reindex', id FROM public.work_order");

            //Attach the queue trigger
            migrationBuilder.Sql(@"
CREATE TRIGGER search_queue_insert_trigger 
  AFTER INSERT
  ON search.search_queue FOR EACH ROW EXECUTE FUNCTION search.search_index_notification();
");
        }
    }
}
