/*
 * Installs PostgreSQL triggers that keep a 'Delivery' row in work_order_dates and invoice_dates in
 * step with the delivery_date column of work_order and invoice. Up enables uuid-ossp before
 * creating the functions, because they call uuid_generate_v4 for new row ids; Down undoes the
 * steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211001205413_Delivery_Date_Triggers")]
    public partial class Delivery_Date_Triggers : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IF NOT EXISTS lets this run on a database that already has the extension installed.
            migrationBuilder.Sql(@"CREATE EXTENSION IF NOT EXISTS ""uuid-ossp"";", false);
            // Each function runs on insert, or on an update naming delivery_date, but acts only
            // when the value really changed, so saving the same date again leaves the dates rows
            // alone. It deletes every dates row of the record, whatever its type, then adds a
            // one-day row only for a non-null date; for example, setting a date to null just
            // removes the rows.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION work_order_delivery_date() RETURNS TRIGGER 
AS
$BODY$
BEGIN
	IF new.delivery_date IS DISTINCT FROM old.delivery_date THEN
		DELETE FROM work_order_dates WHERE work_order_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO work_order_dates(
			id, added, is_deleted, updated, work_order_id, type, start_date, end_date)
			VALUES (uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date);
		END IF;
	   END IF;
   RETURN new;
END;
$BODY$
LANGUAGE plpgsql;

CREATE TRIGGER update_work_order_delivery_dates
BEFORE INSERT OR UPDATE OF delivery_date ON work_order
FOR EACH ROW
EXECUTE PROCEDURE work_order_delivery_date();

CREATE OR REPLACE FUNCTION invoice_delivery_date() RETURNS TRIGGER 
AS
$BODY$
BEGIN
    IF new.delivery_date IS DISTINCT FROM old.delivery_date THEN
		DELETE FROM invoice_dates WHERE invoice_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO invoice_dates(
			id, added, is_deleted, updated, invoice_id, type, start_date, end_date)
			VALUES (uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date);
		END IF;
	END IF;
   RETURN new;
END;
$BODY$
LANGUAGE plpgsql;

CREATE TRIGGER update_invoice_delivery_dates
BEFORE INSERT OR UPDATE OF delivery_date ON invoice
FOR EACH ROW
EXECUTE PROCEDURE invoice_delivery_date();
", false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Triggers are dropped before their functions because PostgreSQL refuses to drop a
            // function that a trigger still depends on.
            migrationBuilder.Sql(@"DROP TRIGGER update_invoice_delivery_dates ON invoice;", false);
            migrationBuilder.Sql(@"DROP TRIGGER update_work_order_delivery_dates ON work_order;", false);
            migrationBuilder.Sql(@"DROP FUNCTION invoice_delivery_date;", false);
            migrationBuilder.Sql(@"DROP FUNCTION work_order_delivery_date;", false);
            migrationBuilder.Sql(@"DROP EXTENSION IF EXISTS ""uuid-ossp"";", false);
        }
    }
}
