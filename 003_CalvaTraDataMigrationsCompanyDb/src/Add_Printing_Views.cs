/*
 * Defines an Entity Framework Core migration for the company database that uses raw PostgreSQL to
 * build views shaped for printing invoices and work orders. Up first creates two materialized code
 * tables, for payment types and unit print modes. It then builds payment views on those code
 * tables, header views that embed those payments as JSON, and line-detail views that use the print
 * modes to blank or drop columns and rows. Down drops the same objects in reverse, dependents
 * before the objects they read from.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220323203132_Add_Printing_Views")]
    public partial class Add_Printing_Views : Migration
    {
        /// <summary>
        /// Statement order matters because each view must exist before a later view can reference
        /// it: payment_types before the payment views, the payment views before the header views,
        /// and unit_print_modes before the detail views.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
			// The codes are literal VALUES stored when the view is created, so a refresh
			// reproduces the same rows; changing a code needs the view dropped and recreated.
			migrationBuilder.Sql(@"
CREATE MATERIALIZED VIEW payment_types AS
WITH pay_types (id, description) AS (
	VALUES
		('#', 'Check'),
		('A', 'American Express'),
		('C', 'Cash'),
		('D', 'Discover'),
		('E', 'Electronic Funds Transfer'),
		('F', 'Foreign Check'),
		('I', 'Integrated Payment'),
		('M', 'MasterCard'),
		('O', 'Order Pre-Payment'),
		('S', 'Save Card Token'),
		('T', 'Debit Card'),
		('U', 'Use Saved Token'),
		('V', 'Visa'),
		('X', 'External Payment/Unknown Type')
)
SELECT * FROM pay_types;
			");
			// Unit codes that are not listed here have no row, and the detail views treat them as
			// 'Print'. 'N' and '^' both map to 'Hide', which removes the line from printed details
			// entirely.
			migrationBuilder.Sql(@"
CREATE MATERIALIZED VIEW unit_print_modes AS
WITH units (id, print_mode) AS (
	VALUES
		('J', 'JobTotal'),
		('N', 'Hide'),
		('^', 'Hide'),
		('Q', 'HideQuantityPrice'),
		('W', 'HideAmountPrice'),
		('*', 'Subtotal')
)
SELECT * FROM units;
			");
			// Splits deposit detail rows by discount_earned: every row whose value differs from
			// 'o' lands here. Under SQL comparison rules a NULL discount_earned matches neither
			// this view nor the work-order one. The pay type code comes from the tendered_details
			// JSON as text, so an unknown code still yields a row with a NULL description.
			migrationBuilder.Sql(@"
CREATE VIEW print_invoice_payments AS
SELECT p.id, p.date, d.invoice_id,
    tendered_details ->> 'operator' AS operator, tendered_details ->> 'pay_type_id' AS pay_type_id,
    payment_types.description AS pay_type_description,
    tendered_details ->> 'transaction_id' AS transaction_id, payment_applied, discount_applied
FROM deposit_detail AS d
LEFT JOIN deposit AS p ON p.id = d.id
LEFT JOIN payment_types ON payment_types.id = tendered_details ->> 'pay_type_id'
WHERE discount_earned <> 'o';
			");
			// Takes exactly the rows excluded by the invoice payment view's filter, with the same
			// columns, so both can be aggregated the same way.
			migrationBuilder.Sql(@"
CREATE VIEW print_work_order_payments AS
SELECT p.id, p.date, d.invoice_id,
    tendered_details ->> 'operator' AS operator, tendered_details ->> 'pay_type_id' AS pay_type_id,
    payment_types.description AS pay_type_description,
    tendered_details ->> 'transaction_id' AS transaction_id, payment_applied, discount_applied
FROM deposit_detail AS d
LEFT JOIN deposit AS p ON p.id = d.id
LEFT JOIN payment_types ON payment_types.id = tendered_details ->> 'pay_type_id'
WHERE discount_earned = 'o';
			");
			// In city_state_zip, a NULL city, state or zip id makes the whole string NULL under
			// PostgreSQL concatenation. A NULL or empty zip_ext only drops the suffix, so
			// 'Springfield', 'IL', '62701', '1234' gives 'Springfield, IL 62701-1234'. The
			// payments subquery returns a JSON array of that invoice's payment rows, or NULL when
			// there are none. The system_setup join on the fixed id '#' attaches the same message
			// to every row.
			migrationBuilder.Sql(@"
CREATE VIEW print_invoices AS
SELECT i.id, i.date, customer_id, resolve_name(c.name) AS name, c.attention,
    c.street_address, cz.city || ', ' || cz.state || ' ' || cz.id || CASE WHEN c.zip_ext > '' THEN '-' || c.zip_ext ELSE '' END AS city_state_zip,
    c.office_phone, c.home_phone, c.email,
    i.ship_to_name_id, resolve_name(n.full_name) AS ship_to_name, n.attention AS ship_to_attention,
    n.street_address AS ship_to_street_address, nz.city || ', ' || nz.state || ' ' || nz.id || CASE WHEN n.zip_ext > '' THEN '-' || n.zip_ext ELSE '' END AS ship_to_city_state_zip,
    n.phone AS ship_to_phone, n.email AS ship_to_email,
    slip_number, i.salesperson_id, resolve_name(s.name) AS sales_person_name,
    i.tax_status, i.ship_via, customer_po_number, orig_order_id, order_date, i.terms, total_invoice, total_cost, back_order_amount_held,
    due_date, discount_date, discount_amount, remark, delivery_date, date_back_ordered, job_id, operator, forms,
    system_setup.ar_invoice_message AS message,
    (SELECT json_agg(print_invoice_payments) AS payments FROM print_invoice_payments WHERE invoice_id = i.id)
FROM invoice AS i
LEFT JOIN customer AS c ON c.id = i.customer_id
LEFT JOIN zip_code AS cz ON cz.id = c.zip_code_id
LEFT JOIN name AS n ON n.id = i.ship_to_name_id
LEFT JOIN zip_code AS nz ON nz.id = n.zip_code_id
LEFT JOIN salesperson AS s ON s.id = i.salesperson_id
LEFT JOIN system_setup ON system_setup.id = '#';
			");
			// Mirrors print_invoices column for column but reads from work_order. Payments are
			// matched by comparing the work-order payment rows' invoice_id with the work order's
			// id.
			migrationBuilder.Sql(@"
CREATE VIEW print_work_orders AS
SELECT i.id, i.date, customer_id, resolve_name(c.name) AS name, c.attention,
    c.street_address, cz.city || ', ' || cz.state || ' ' || cz.id || CASE WHEN c.zip_ext > '' THEN '-' || c.zip_ext ELSE '' END AS city_state_zip,
    c.office_phone, c.home_phone, c.email,
    i.ship_to_name_id, resolve_name(n.full_name) AS ship_to_name, n.attention AS ship_to_attention,
    n.street_address AS ship_to_street_address, nz.city || ', ' || nz.state || ' ' || nz.id || CASE WHEN n.zip_ext > '' THEN '-' || n.zip_ext ELSE '' END AS ship_to_city_state_zip,
    n.phone AS ship_to_phone, n.email AS ship_to_email,
    slip_number, i.salesperson_id, resolve_name(s.name) AS sales_person_name,
    i.tax_status, i.ship_via, customer_po_number, orig_order_id, order_date, i.terms, total_invoice, total_cost, back_order_amount_held,
    due_date, discount_date, discount_amount, remark, delivery_date, date_back_ordered, job_id, operator, forms,
    system_setup.ar_invoice_message AS message,
    (SELECT json_agg(print_work_order_payments) AS payments FROM print_work_order_payments WHERE invoice_id = i.id)
FROM work_order AS i
LEFT JOIN customer AS c ON c.id = i.customer_id
LEFT JOIN zip_code AS cz ON cz.id = c.zip_code_id
LEFT JOIN name AS n ON n.id = i.ship_to_name_id
LEFT JOIN zip_code AS nz ON nz.id = n.zip_code_id
LEFT JOIN salesperson AS s ON s.id = i.salesperson_id
LEFT JOIN system_setup ON system_setup.id = '#';
			");
			// The first LATERAL resolves each line's print mode, defaulting to 'Print' when the
			// unit has no entry. The second nulls columns by substring match on the mode name:
			// 'HideQuantityPrice' blanks quantities and both prices but keeps amount.
			// 'HideAmountPrice' blanks amount and prices but keeps quantities. 'JobTotal',
			// 'Subtotal' and 'Print' keep all five. Zero values also become NULL so they print
			// blank. A weight that is empty or only spaces becomes NULL instead of being cast to
			// numeric.
			migrationBuilder.Sql(@"
CREATE VIEW print_invoice_details AS
SELECT d.id, line_num, item.id AS item_id, COALESCE(description, d.item_id) AS description,
    d.unit, pm.print_mode,
    qar.ordered_quantity, qar.shipped_quantity,
    qar.list_price, qar.sell_price, qar.amount, 
    CASE WHEN cost <> 0 THEN cost END AS cost, 
    CASE WHEN gl_account_id <> 0 THEN gl_account_id END AS gl_account_id, 
    taxable_and_weight ->> 'taxable' AS taxable, 
    CASE WHEN REPLACE(taxable_and_weight ->> 'weight', ' ', '') <> '' THEN (taxable_and_weight ->> 'weight')::numeric END AS weight,
    quote_pricing ->> 'group_id' AS group_id, 
    quote_pricing ->> 'is_auto_ordered' AS is_auto_ordered, 
    quote_pricing ->> 'is_priced_by_item' AS is_priced_by_item, 
    quote_pricing ->> 'is_revision_changed' AS is_revision_changed, 
    CASE WHEN job_class_id_and_serial_numbers ->> 'JobClassId' <> '' THEN job_class_id_and_serial_numbers ->> 'JobClassId' END AS job_class_id,
    job_class_id_and_serial_numbers -> 'lot_numbers' AS lot_numbers,
    job_class_id_and_serial_numbers -> 'serial_numbers' AS serial_numbers
FROM invoice_detail AS d
LEFT JOIN unit_print_modes ON unit_print_modes.id = d.unit
LEFT JOIN item ON item.id = d.item_id,
LATERAL (SELECT COALESCE(print_mode, 'Print') AS print_mode) pm,
LATERAL 
    (SELECT
        CASE WHEN pm.print_mode NOT LIKE '%Amount%' THEN CASE WHEN amount <> 0 THEN amount END END AS amount, 
        CASE WHEN pm.print_mode NOT LIKE '%Price%' THEN CASE WHEN d.list_price <> 0 THEN d.list_price END END AS list_price, 
        CASE WHEN pm.print_mode NOT LIKE '%Price%' THEN CASE WHEN sell_price <> 0 THEN sell_price END END AS sell_price, 
        CASE WHEN pm.print_mode NOT LIKE '%Quantity%' THEN CASE WHEN sell_quantity <> 0 THEN sell_quantity END END AS shipped_quantity, 
        CASE WHEN pm.print_mode NOT LIKE '%Quantity%' THEN CASE WHEN ordered_quantity <> 0 THEN ordered_quantity END END AS ordered_quantity
    ) qar
WHERE pm.print_mode <> 'Hide';
			");
			// Same projection and print-mode rules as print_invoice_details, applied to
			// work_order_detail rows.
			migrationBuilder.Sql(@"
CREATE VIEW print_work_order_details AS
SELECT d.id, line_num, item.id AS item_id, COALESCE(description, d.item_id) AS description,
    d.unit, pm.print_mode,
    qar.ordered_quantity, qar.shipped_quantity,
    qar.list_price, qar.sell_price, qar.amount, 
    CASE WHEN cost <> 0 THEN cost END AS cost, 
    CASE WHEN gl_account_id <> 0 THEN gl_account_id END AS gl_account_id, 
    taxable_and_weight ->> 'taxable' AS taxable, 
    CASE WHEN REPLACE(taxable_and_weight ->> 'weight', ' ', '') <> '' THEN (taxable_and_weight ->> 'weight')::numeric END AS weight,
    quote_pricing ->> 'group_id' AS group_id, 
    quote_pricing ->> 'is_auto_ordered' AS is_auto_ordered, 
    quote_pricing ->> 'is_priced_by_item' AS is_priced_by_item, 
    quote_pricing ->> 'is_revision_changed' AS is_revision_changed, 
    CASE WHEN job_class_id_and_serial_numbers ->> 'JobClassId' <> '' THEN job_class_id_and_serial_numbers ->> 'JobClassId' END AS job_class_id,
    job_class_id_and_serial_numbers -> 'lot_numbers' AS lot_numbers,
    job_class_id_and_serial_numbers -> 'serial_numbers' AS serial_numbers
FROM work_order_detail AS d
LEFT JOIN unit_print_modes ON unit_print_modes.id = d.unit
LEFT JOIN item ON item.id = d.item_id,
LATERAL (SELECT COALESCE(print_mode, 'Print') AS print_mode) pm,
LATERAL 
    (SELECT
        CASE WHEN pm.print_mode NOT LIKE '%Amount%' THEN CASE WHEN amount <> 0 THEN amount END END AS amount, 
        CASE WHEN pm.print_mode NOT LIKE '%Price%' THEN CASE WHEN d.list_price <> 0 THEN d.list_price END END AS list_price, 
        CASE WHEN pm.print_mode NOT LIKE '%Price%' THEN CASE WHEN sell_price <> 0 THEN sell_price END END AS sell_price, 
        CASE WHEN pm.print_mode NOT LIKE '%Quantity%' THEN CASE WHEN sell_quantity <> 0 THEN sell_quantity END END AS shipped_quantity, 
        CASE WHEN pm.print_mode NOT LIKE '%Quantity%' THEN CASE WHEN ordered_quantity <> 0 THEN ordered_quantity END END AS ordered_quantity
    ) qar
WHERE pm.print_mode <> 'Hide';
			");
        }

        /// <summary>
        /// PostgreSQL refuses to drop a view that other views still reference, so the drops run in
        /// reverse dependency order.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The detail views go first because they read unit_print_modes, which is dropped
            // later.
            migrationBuilder.Sql("DROP VIEW print_work_order_details;");
            migrationBuilder.Sql("DROP VIEW print_invoice_details;");
            // The header views are dropped before the payment views their subqueries aggregate.
            migrationBuilder.Sql("DROP VIEW print_work_orders;");
            migrationBuilder.Sql("DROP VIEW print_invoices;");
            // The payment views must go before payment_types, which they join for descriptions.
            migrationBuilder.Sql("DROP VIEW print_work_order_payments;");
            migrationBuilder.Sql("DROP VIEW print_invoice_payments;");
            // The materialized code tables are dropped last, once nothing references them.
            migrationBuilder.Sql("DROP MATERIALIZED VIEW unit_print_modes;");
            migrationBuilder.Sql("DROP MATERIALIZED VIEW payment_types;");
        }
    }
}
