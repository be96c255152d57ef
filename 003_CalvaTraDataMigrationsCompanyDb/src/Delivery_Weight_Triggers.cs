/*
 * An Entity Framework Core migration for the company PostgreSQL database that runs raw SQL to keep
 * a weight total on invoice and work order date rows. Up replaces the two delivery date trigger
 * functions, which rebuild the 'Delivery' row and set its weight from the full sum over the detail
 * rows. It also adds two row-level triggers on the detail tables that add each change in weight
 * times quantity to that same weight column. Down removes only the detail weight triggers.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Core.Configuration.Database;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211130134138_Delivery_Weight_Triggers")]
    public partial class Delivery_Weight_Triggers : Migration
    {
        /// <summary>
        /// The detail triggers work by deltas rather than by recomputing. On insert, the row's
        /// rounded weight times quantity is added. On update, the old rounded product is subtracted
        /// first. For example, a work order line going from 2.5 x 3 = 7.50 to 2.5 x 4 = 10.00 adds
        /// 2.50. The date rows are matched on the detail row's own id. The triggers fire after
        /// insert or update only.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A delivery date change deletes every date row for the record and adds one 'Delivery'
            // row only if the new date is not null. IS DISTINCT FROM makes two nulls compare equal, so
            // unchanged dates skip the rebuild. For weights, NULLIF turns an empty 'weight' string
            // into null so the decimal cast cannot fail, and a missing weight counts as 0.
            // Example: weight "2.5" with quantity 3 adds 7.50. A zero total skips the update.
            migrationBuilder.Sql(@"
-- -- -- -- -- -- -- -- -- -- -- -- --
-- Replace delivery date functions  --
-- -- -- -- -- -- -- -- -- -- -- -- --

CREATE OR REPLACE FUNCTION invoice_delivery_date()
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
				id, added, is_deleted, updated, invoice_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE invoice_dates SET weight = (SELECT COALESCE(SUM(ROUND(COALESCE(NULLIF(d.taxable_and_weight->>'weight', ''), '0')::decimal * d.sell_quantity, 2)), 0) FROM invoice_detail d WHERE d.id = new.id) WHERE invoice_id = new.id;
	END IF;
	
	RETURN new;
END;
$BODY$;

CREATE OR REPLACE FUNCTION work_order_delivery_date()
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
				id, added, is_deleted, updated, work_order_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE work_order_dates SET weight = (SELECT COALESCE(SUM(ROUND(COALESCE(NULLIF(d.taxable_and_weight->>'weight', ''), '0')::decimal * d.ordered_quantity, 2)), 0) FROM work_order_detail d WHERE d.id = new.id) WHERE work_order_id = new.id;
	END IF;
	
    RETURN new;
END;
$BODY$;

-- -- -- -- -- -- -- -- -- --
-- Create weight triggers  --
-- -- -- -- -- -- -- -- -- --

CREATE OR REPLACE FUNCTION public.update_invoice_weights()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
	declare total decimal = ROUND(SUM(COALESCE(NULLIF(new.taxable_and_weight->>'weight', ''), '0')::decimal * new.sell_quantity), 2)::decimal;
	BEGIN
		IF TG_OP = 'UPDATE' THEN
			total = total - ROUND(COALESCE(NULLIF(old.taxable_and_weight->>'weight', ''), '0')::decimal * old.sell_quantity, 2);
		END IF;
		IF total <> 0 THEN
			UPDATE invoice_dates SET weight = weight + total WHERE invoice_id = new.id;
		END IF;
		RETURN new;
	END;
$BODY$;

CREATE TRIGGER update_invoice_weights
    AFTER INSERT OR UPDATE
    ON invoice_detail
    FOR EACH ROW
    EXECUTE FUNCTION update_invoice_weights();
	
CREATE OR REPLACE FUNCTION public.update_work_order_weights()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
	declare total decimal = ROUND(SUM(COALESCE(NULLIF(new.taxable_and_weight->>'weight', ''), '0')::decimal * new.ordered_quantity), 2)::decimal;
	BEGIN
		IF TG_OP = 'UPDATE' THEN
			total = total - ROUND(COALESCE(NULLIF(old.taxable_and_weight->>'weight', ''), '0')::decimal * old.ordered_quantity, 2);
		END IF;
		IF total <> 0 THEN
			UPDATE work_order_dates SET weight = weight + total WHERE work_order_id = new.id;
		END IF;
		RETURN new;
	END;
$BODY$;

CREATE TRIGGER update_work_order_weights
    AFTER INSERT OR UPDATE 
    ON work_order_detail
    FOR EACH ROW
    EXECUTE FUNCTION update_work_order_weights();
");
        }

        /// <summary>
        /// The delivery date functions that Up replaced are left in their replaced form. Rolling
        /// back therefore only stops detail edits from adjusting weights. A delivery date change
        /// still sets the weight from the full sum.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // CASCADE also drops the update_invoice_weights and update_work_order_weights
            // triggers, which depend on these functions. Without it, the DROP would fail while the
            // triggers exist.
            migrationBuilder.Sql(@"
DROP FUNCTION update_invoice_weights CASCADE;
DROP FUNCTION update_work_order_weights CASCADE;
");
        }
    }
}
