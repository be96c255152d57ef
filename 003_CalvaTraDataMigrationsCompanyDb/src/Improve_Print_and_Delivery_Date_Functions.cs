/*
 * Replaces, in the company database, the two payment views and two print views that build invoice
 * and work order printouts, plus the trigger functions that convert a work order to an invoice and
 * keep Delivery date rows and weights in step. All of it is PostgreSQL SQL run through Entity
 * Framework Core's migrationBuilder.Sql. Up runs the statements in order, and the one ordering
 * rule is that each payment view must exist before the print view that aggregates it. Down is
 * empty.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220617194840_Improve_Print_and_Delivery_Date_Functions")]
    public partial class Improve_Print_and_Delivery_Date_Functions : Migration
    {
        /// <summary>
        /// Each call passes false for suppressTransaction, so the statements run inside the
        /// migration's transaction. CREATE OR REPLACE VIEW in PostgreSQL can only append columns to
        /// an existing view; it cannot drop, rename or reorder them, so column lists here must keep
        /// their order.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Rows come from deposit_detail, and the deposit and payment type are attached through
            // LEFT JOINs. Operator, pay type and transaction id are read from the deposit's
            // tendered_details JSON with ->>, which yields NULL for a missing key. The filter
            // discount_earned <> 'o' is the exact complement of the work order view's filter,
            // except that a NULL discount_earned matches neither view.
            migrationBuilder.Sql(@"
CREATE OR REPLACE VIEW public.print_invoice_payments
 AS
 SELECT p.id,
    p.date,
    d.invoice_id,
    p.tendered_details ->> 'operator'::text AS operator,
    p.tendered_details ->> 'pay_type_id'::text AS pay_type_id,
    payment_types.description AS pay_type_description,
    p.tendered_details ->> 'transaction_id'::text AS transaction_id,
    d.payment_applied,
    d.discount_applied,
    d.invoice_balance AS balance
   FROM deposit_detail d
     LEFT JOIN deposit p ON p.id = d.id
     LEFT JOIN payment_types ON payment_types.id = (p.tendered_details ->> 'pay_type_id'::text)
  WHERE d.discount_earned <> 'o'::text;
", false);

            // Each invoice yields one row even when the customer, ship-to name, zip code or
            // salesperson is absent, because every join is a LEFT JOIN. City, state and zip are
            // joined with ||, so any NULL part makes the whole column NULL. For example, city 'A',
            // state 'B', zip '12345' and zip_ext '6789' give 'A, B 12345-6789'. An empty or NULL
            // zip_ext fails the > '' test and adds no dash. payments is a JSON array of this
            // invoice's print_invoice_payments rows, and it is NULL rather than an empty array
            // when there are none.
            migrationBuilder.Sql(@"
CREATE OR REPLACE VIEW public.print_invoices
 AS
 SELECT i.id,
    i.date,
    i.customer_id,
    resolve_name(c.name) AS name,
    c.attention,
    c.street_address,
    ((((cz.city || ', '::text) || cz.state) || ' '::text) || cz.id) ||
        CASE
            WHEN c.zip_ext > ''::text THEN '-'::text || c.zip_ext
            ELSE ''::text
        END AS city_state_zip,
    c.office_phone,
    c.home_phone,
    c.email,
    i.ship_to_name_id,
    resolve_name(n.full_name) AS ship_to_name,
    n.attention AS ship_to_attention,
    n.street_address AS ship_to_street_address,
    ((((nz.city || ', '::text) || nz.state) || ' '::text) || nz.id) ||
        CASE
            WHEN n.zip_ext > ''::text THEN '-'::text || n.zip_ext
            ELSE ''::text
        END AS ship_to_city_state_zip,
    n.phone AS ship_to_phone,
    n.email AS ship_to_email,
    i.slip_number,
    i.salesperson_id,
    resolve_name(s.name) AS sales_person_name,
    i.tax_status,
    i.ship_via,
    i.customer_po_number,
    i.orig_order_id,
    i.order_date,
    i.terms,
    i.total_invoice,
    i.total_cost,
    i.back_order_amount_held,
    i.due_date,
    i.discount_date,
    i.discount_amount,
    i.remark,
    i.delivery_date,
    i.date_back_ordered,
    i.job_id,
    i.operator,
    i.forms,
    system_setup.ar_invoice_message AS message,
    ( SELECT json_agg(print_invoice_payments.*) AS payments
           FROM print_invoice_payments
          WHERE print_invoice_payments.invoice_id = i.id) AS payments
   FROM invoice i
     LEFT JOIN customer c ON c.id = i.customer_id
     LEFT JOIN zip_code cz ON cz.id = c.zip_code_id
     LEFT JOIN name n ON n.id = i.ship_to_name_id
     LEFT JOIN zip_code nz ON nz.id = n.zip_code_id
     LEFT JOIN salesperson s ON s.id = i.salesperson_id
     LEFT JOIN system_setup ON system_setup.id = '#'::text;
", false);

            // This view has the same columns as print_invoice_payments, but it keeps only
            // deposit_detail rows whose discount_earned is 'o'. Those rows are still matched
            // through invoice_id, which print_work_orders compares with work order ids.
            migrationBuilder.Sql(@"
CREATE OR REPLACE VIEW public.print_work_order_payments
 AS
 SELECT p.id,
    p.date,
    d.invoice_id,
    p.tendered_details ->> 'operator'::text AS operator,
    p.tendered_details ->> 'pay_type_id'::text AS pay_type_id,
    payment_types.description AS pay_type_description,
    p.tendered_details ->> 'transaction_id'::text AS transaction_id,
    d.payment_applied,
    d.discount_applied,
    d.invoice_balance AS balance
   FROM deposit_detail d
     LEFT JOIN deposit p ON p.id = d.id
     LEFT JOIN payment_types ON payment_types.id = (p.tendered_details ->> 'pay_type_id'::text)
  WHERE d.discount_earned = 'o'::text;
", false);

            // This view builds its rows exactly as print_invoices does, reading from work_order
            // instead of invoice and taking payments from print_work_order_payments. Keep the two
            // views' column lists in step when changing either one.
            migrationBuilder.Sql(@"
CREATE OR REPLACE VIEW public.print_work_orders
 AS
 SELECT i.id,
    i.date,
    i.customer_id,
    resolve_name(c.name) AS name,
    c.attention,
    c.street_address,
    ((((cz.city || ', '::text) || cz.state) || ' '::text) || cz.id) ||
        CASE
            WHEN c.zip_ext > ''::text THEN '-'::text || c.zip_ext
            ELSE ''::text
        END AS city_state_zip,
    c.office_phone,
    c.home_phone,
    c.email,
    i.ship_to_name_id,
    resolve_name(n.full_name) AS ship_to_name,
    n.attention AS ship_to_attention,
    n.street_address AS ship_to_street_address,
    ((((nz.city || ', '::text) || nz.state) || ' '::text) || nz.id) ||
        CASE
            WHEN n.zip_ext > ''::text THEN '-'::text || n.zip_ext
            ELSE ''::text
        END AS ship_to_city_state_zip,
    n.phone AS ship_to_phone,
    n.email AS ship_to_email,
    i.slip_number,
    i.salesperson_id,
    resolve_name(s.name) AS sales_person_name,
    i.tax_status,
    i.ship_via,
    i.customer_po_number,
    i.orig_order_id,
    i.order_date,
    i.terms,
    i.total_invoice,
    i.total_cost,
    i.back_order_amount_held,
    i.due_date,
    i.discount_date,
    i.discount_amount,
    i.remark,
    i.delivery_date,
    i.date_back_ordered,
    i.job_id,
    i.operator,
    i.forms,
    system_setup.ar_invoice_message AS message,
    ( SELECT json_agg(print_work_order_payments.*) AS payments
           FROM print_work_order_payments
          WHERE print_work_order_payments.invoice_id = i.id) AS payments
   FROM work_order i
     LEFT JOIN customer c ON c.id = i.customer_id
     LEFT JOIN zip_code cz ON cz.id = c.zip_code_id
     LEFT JOIN name n ON n.id = i.ship_to_name_id
     LEFT JOIN zip_code nz ON nz.id = n.zip_code_id
     LEFT JOIN salesperson s ON s.id = i.salesperson_id
     LEFT JOIN system_setup ON system_setup.id = '#'::text;
", false);

            // The work order is found through new.orig_order_id. If none matches, the row
            // variable's fields stay NULL and the copy is skipped. Copied shipment and date rows
            // keep the work order rows' id, added, updated and row_version values.
            // work_order_detail_id is written into invoice_detail_id. Delivery dates are not
            // copied, because invoice_delivery_date maintains those rows from the invoice's
            // delivery_date. The forms UPDATE only finds the invoice if its row is already stored
            // when this runs.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.convert_work_order_to_invoice()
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
			-- copy shipments
			INSERT INTO invoice_shipments(
				invoice_id, shipment_id, item_id, id, added, row_version, updated
			)
			SELECT new.id, shipment_id, item_id, id, added, row_version, updated
			FROM work_order_shipments
			WHERE work_order_id = converting_work_order.id;
			-- copy forms
			UPDATE invoice SET forms = converting_work_order.forms WHERE id = new.id;
            -- copy work order dates
            INSERT INTO invoice_dates(
                id, added, updated, row_version, invoice_id, type, start_date, end_date, invoice_detail_id, weight
            )
            SELECT id, added, updated, row_version, new.id, type, start_date, end_date, work_order_detail_id, weight
            FROM work_order_dates
            WHERE work_order_id = converting_work_order.id
                AND type <> 'Delivery';
		END IF;
		RETURN new;
	END;
$BODY$;
", false);

            // On a delivery_date change, any Delivery rows are replaced by one row whose start and
            // end are that date. Clearing the date only deletes them. A change to or from NULL
            // counts as a change. While a date is set, the rows' weight is the details' weight.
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
		DELETE FROM invoice_dates WHERE invoice_id = new.id AND type = 'Delivery';
		IF new.delivery_date IS NOT null THEN
			INSERT INTO invoice_dates(
				id, added, updated, invoice_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE invoice_dates SET weight = (SELECT COALESCE(SUM(ROUND(COALESCE(NULLIF(d.taxable_and_weight->>'weight', ''), '0')::decimal * d.sell_quantity, 2)), 0) FROM invoice_detail d WHERE d.id = new.id) WHERE invoice_id = new.id;
	END IF;
	
	RETURN new;
END;
$BODY$;
", false);

            // This mirrors invoice_delivery_date for work_order_dates but weighs ordered_quantity
            // instead of sell_quantity. A detail's JSON weight that is missing or '' counts as 0.
            // Each weight × quantity product is rounded to 2 places and then summed, so weights
            // '1.5' and '' with quantities 3 and 2 give 4.50. No matching details give 0. The
            // UPDATE sets every work_order_dates row of this work order, whatever its type, and it
            // overwrites the 0 just inserted.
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
		DELETE FROM work_order_dates WHERE work_order_id = new.id AND type = 'Delivery';
		IF new.delivery_date IS NOT null THEN
			INSERT INTO work_order_dates(
				id, added, updated, work_order_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE work_order_dates SET weight = (SELECT COALESCE(SUM(ROUND(COALESCE(NULLIF(d.taxable_and_weight->>'weight', ''), '0')::decimal * d.ordered_quantity, 2)), 0) FROM work_order_detail d WHERE d.id = new.id) WHERE work_order_id = new.id;
	END IF;
	
    RETURN new;
END;
$BODY$;
", false);
        }

        /// <summary>
        /// No statements run here, so rolling this migration back leaves the replaced views and
        /// functions as Up created them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
