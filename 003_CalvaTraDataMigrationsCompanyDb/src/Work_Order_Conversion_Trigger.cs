/*
 * Entity Framework Core migration that installs PostgreSQL trigger logic through raw SQL. Up
 * creates an invoice trigger that copies shipment rows and forms from the originating work order,
 * plus one shared notification function attached to four tables. Down removes each trigger before
 * the function it calls.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220124192534_Work_Order_Conversion_Trigger")]
    public partial class Work_Order_Conversion_Trigger : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // After each invoice insert, the work order named by new.orig_order_id is looked up.
            // If none matches, the IF is skipped and nothing is copied. Shipment rows keep their
            // original id values. Forms are set with a separate UPDATE because changing NEW in an
            // AFTER trigger has no effect.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION convert_work_order_to_invoice()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
	DECLARE converting_work_order work_order%ROWTYPE;
	BEGIN
		SELECT * FROM work_order WHERE work_order.id = new.orig_order_id LIMIT 1 INTO converting_work_order;
		-- first be sure that we are converting from a work order
		IF converting_work_order.id IS NOT Null THEN
			-- move shipment dates over
			INSERT INTO invoice_shipments(
				invoice_id, shipment_id, item_id, id, added, row_version, updated
			)
			SELECT new.id, shipment_id, item_id, id, added, row_version, updated
			FROM work_order_shipments
			WHERE work_order_id = converting_work_order.id;
			-- copy over forms
			UPDATE invoice SET forms = converting_work_order.forms WHERE id = new.id;
		END IF;
		RETURN new;
	END;
$BODY$;

CREATE TRIGGER work_order_to_invoice
    AFTER INSERT
    ON invoice
    FOR EACH ROW
    EXECUTE FUNCTION convert_work_order_to_invoice();
");

            // Builds a JSON payload with the table name, the operation and the row id, and sends
            // it on the data_change channel. On DELETE, old.id is used because NEW is null.
            // Listeners receive only the id, not the row data.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION data_change_notification_id()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
 
DECLARE 
  notification JSON;
BEGIN
	notification = json_build_object(
		'Table',TG_TABLE_NAME,
		'Action', TG_OP,
		'Data', CASE WHEN TG_OP = 'DELETE' THEN old.id ELSE new.id END);
		
	PERFORM pg_notify('data_change', notification::TEXT);
  RETURN NEW;
END
$BODY$;
");

            // The same notification function serves every table below, so each table needs only
            // its own trigger.
            migrationBuilder.Sql(@"
CREATE TRIGGER update_item
    AFTER INSERT OR UPDATE OR DELETE
    ON item
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");

            migrationBuilder.Sql(@"
CREATE TRIGGER update_item_posted
    AFTER INSERT OR UPDATE OR DELETE
    ON item_posted
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");

            migrationBuilder.Sql(@"
CREATE TRIGGER update_customer
    AFTER INSERT OR UPDATE OR DELETE
    ON customer
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");

            migrationBuilder.Sql(@"
CREATE TRIGGER update_customer_posted
    AFTER INSERT OR UPDATE OR DELETE
    ON customer_posted
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");

        }

        /// <summary>
        /// Triggers are dropped before their functions, because PostgreSQL refuses to drop a
        /// function that a trigger still uses unless CASCADE is given.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"
DROP TRIGGER IF EXISTS work_order_to_invoice ON invoice;
DROP FUNCTION IF EXISTS convert_work_order_to_invoice();
");

            migrationBuilder.Sql(@"DROP TRIGGER IF EXISTS update_item ON item;");
            migrationBuilder.Sql(@"DROP TRIGGER IF EXISTS update_item_posted ON item_posted;");
            migrationBuilder.Sql(@"DROP TRIGGER IF EXISTS update_customer ON customer;");
            migrationBuilder.Sql(@"DROP TRIGGER IF EXISTS update_customer_posted ON customer_posted;");
            // Runs last, after all four triggers that use this function are gone.
            migrationBuilder.Sql(@"DROP FUNCTION IF EXISTS data_change_notification_id();");
        }
    }
}
