/*
 * Migration on CompanyDbContext that redefines two PostgreSQL trigger functions through raw SQL,
 * one for invoices and one for work orders. CREATE OR REPLACE overwrites any existing definitions
 * of the same names. Both functions follow the same logic: they rebuild the record's date rows
 * when its delivery date changes, and they zero the weights while a delivery date is set.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220517215302_Fix_Date_Functions")]
    public partial class Fix_Date_Functions : Migration
    {
        /// <summary>
        /// Passing false to Sql leaves suppressTransaction off, so both statements run inside the
        /// migration's transaction.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Any change of the delivery date, including to or from null, deletes every entry of the
            // invoice, not only Delivery ones. Weights are reset whenever a delivery date is set,
            // even if it did not change.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.invoice_delivery_date()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$


declare now date = NOW();
BEGIN
	IF new.delivery_date IS DISTINCT FROM old.delivery_date THEN
		DELETE FROM invoice_dates WHERE invoice_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO invoice_dates(
				id, added, updated, invoice_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE invoice_dates SET weight = 0 WHERE invoice_id = new.id;
	END IF;
	
	RETURN new;
END;
$BODY$;
", false);
            
            // Mirrors the invoice function against work_order_dates, keyed by work_order_id. For
            // example, a work order with three date rows whose delivery date goes from null to a
            // value ends with a single Delivery row of weight 0.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.work_order_delivery_date()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$


declare now date = NOW();
BEGIN
	IF new.delivery_date IS DISTINCT FROM old.delivery_date THEN
		DELETE FROM work_order_dates WHERE work_order_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO work_order_dates(
				id, added, updated, work_order_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE work_order_dates SET weight = 0 WHERE work_order_id = new.id;
	END IF;
	
    RETURN new;
END;
$BODY$;
", false);
        }

        /// <summary>
        /// Down does nothing, so reverting this migration leaves the function bodies as Up wrote
        /// them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
