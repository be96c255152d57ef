/*
 * Rewrites the PostgreSQL trigger functions that keep a 'Delivery' row in work_order_dates and
 * invoice_dates in step with each parent row's delivery_date. It then drops and recreates both row
 * triggers so they fire after an insert or after an update of delivery_date. Both triggers must
 * already exist, and rolling back undoes nothing.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211022130158_Fix2_Delivery_Date_Triggers")]
    public partial class Fix2_Delivery_Date_Triggers : Migration
    {
        /// <summary>
        /// Runs raw SQL only and leaves the model untouched. When delivery_date changes, the
        /// function deletes every work_order_dates row of that work order, not just Delivery rows.
        /// It then adds one row whose start and end both equal the new date, or no row if the date
        /// is null.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Add delivery date calculated dates
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION work_order_delivery_date() RETURNS TRIGGER
AS
$BODY$
declare now date = NOW();
BEGIN
	IF COALESCE(new.delivery_date, now) <> COALESCE(old.delivery_date, now) THEN
		DELETE FROM work_order_dates WHERE work_order_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO work_order_dates(
				id, added, is_deleted, updated, work_order_id, type, start_date, end_date)
			VALUES 
				(uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date);
		END IF;
	END IF;
    RETURN new;
END;
$BODY$
LANGUAGE plpgsql;
", false);

            // Same logic as the work order function, applied to invoice and invoice_dates.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION invoice_delivery_date() RETURNS TRIGGER
AS
$BODY$
declare now date = NOW();
BEGIN
	IF COALESCE(new.delivery_date, now) <> COALESCE(old.delivery_date, now) THEN
		DELETE FROM invoice_dates WHERE invoice_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO invoice_dates(
				id, added, is_deleted, updated, invoice_id, type, start_date, end_date)
			VALUES 
				(uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date);
		END IF;
	END IF;
    RETURN new;
END;
$BODY$
LANGUAGE plpgsql;
", false);

            // Plain DROP TRIGGER without IF EXISTS, so the migration errors on a database lacking
            // this trigger.
            migrationBuilder.Sql(@"
DROP TRIGGER update_work_order_delivery_dates ON work_order;
", false);

            // Created after the function is replaced, so it runs the new body.
            migrationBuilder.Sql(@"
CREATE TRIGGER update_work_order_delivery_dates
AFTER INSERT OR UPDATE OF delivery_date ON work_order
FOR EACH ROW
EXECUTE PROCEDURE work_order_delivery_date();
", false);

            migrationBuilder.Sql(@"
DROP TRIGGER update_invoice_delivery_dates ON invoice;
", false);

            migrationBuilder.Sql(@"
CREATE TRIGGER update_invoice_delivery_dates
AFTER INSERT OR UPDATE OF delivery_date ON invoice
FOR EACH ROW
EXECUTE PROCEDURE invoice_delivery_date();
", false);
        }
      
        /// <summary>
        /// Empty, so rolling back leaves the new functions and triggers in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
