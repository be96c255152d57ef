#pragma warning disable 1591
namespace CalvaTra.DataMigrations.CompanyDb;

using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

public partial class New_Ledger_Tables : Migration
{
    /// <summary>
    /// Replaces ledger and ledger_detail with ledger_entries and ledger_entry_details and narrows
    /// the listed bigint columns to integer. Each view over an altered column is dropped before
    /// the alter and created again after it with the same text.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The detail table is dropped before its header table. None of its rows are read into
        // ledger_entry_details, so their contents are gone after Up.
        migrationBuilder.DropTable(
            name: "ledger_detail");

        // ledger is removed outright, and only Down recreates it, with no rows.
        migrationBuilder.DropTable(
            name: "ledger");

        // Header table with one row per entry. IdentityByDefaultColumn maps to GENERATED BY
        // DEFAULT AS IDENTITY, so PostgreSQL fills id when an insert omits it but still accepts an
        // explicit value. date is required and maps to DateOnly, while pay_period_end may be null.
        // Among the text columns only transaction_type is required. The customer, vendor, employee
        // and name ids are free text with no constraint declared here.
        migrationBuilder.CreateTable(
            name: "ledger_entries",
            columns: table => new
            {
                id = table.Column<long>(type: "bigint", nullable: false)
                    .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                date = table.Column<DateOnly>(type: "date", nullable: false),
                pay_period_end = table.Column<DateOnly>(type: "date", nullable: true),
                transaction_type = table.Column<string>(type: "text", nullable: false),
                check_num = table.Column<string>(type: "text", nullable: true),
                sequence_id = table.Column<string>(type: "text", nullable: true),
                external_id = table.Column<string>(type: "text", nullable: true),
                status = table.Column<string>(type: "text", nullable: true),
                name_id = table.Column<string>(type: "text", nullable: true),
                customer_id = table.Column<string>(type: "text", nullable: true),
                vendor_id = table.Column<string>(type: "text", nullable: true),
                employee_id = table.Column<string>(type: "text", nullable: true)
            },
            constraints: table =>
            {
                // The cascade foreign key from ledger_entry_details points at this primary key, so
                // this table must exist before the detail table below is created.
                table.PrimaryKey("pk_ledger_entries", x => x.id);
            });

        // Line table, where each row belongs to one ledger_entries row through the non-null
        // ledger_entry_id. debit_amount, credit_amount and price are numeric(28,2), so 10.005 is
        // stored rounded to 10.01. quantity is unbounded numeric and keeps every decimal.
        // gl_account_id, bank_statement_id and bill_detail_id are plain bigint columns with no
        // constraint declared in this migration.
        migrationBuilder.CreateTable(
            name: "ledger_entry_details",
            columns: table => new
            {
                id = table.Column<long>(type: "bigint", nullable: false)
                    .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                ledger_entry_id = table.Column<long>(type: "bigint", nullable: false),
                line_num = table.Column<int>(type: "integer", nullable: false),
                gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                department_id = table.Column<string>(type: "text", nullable: true),
                location_id = table.Column<string>(type: "text", nullable: true),
                job_id = table.Column<string>(type: "text", nullable: true),
                payroll_category_id = table.Column<string>(type: "text", nullable: true),
                serial_number_id = table.Column<string>(type: "text", nullable: true),
                debit_amount = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                credit_amount = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                quantity = table.Column<decimal>(type: "numeric", nullable: false),
                unit = table.Column<string>(type: "text", nullable: true),
                price = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                comment = table.Column<string>(type: "text", nullable: true),
                tags = table.Column<string>(type: "text", nullable: true),
                bank_statement_id = table.Column<long>(type: "bigint", nullable: true),
                bill_detail_id = table.Column<long>(type: "bigint", nullable: true),
                is_internal = table.Column<bool>(type: "boolean", nullable: false)
            },
            constraints: table =>
            {
                // id comes from its own identity sequence, separate from line_num, which numbers
                // the lines within an entry.
                table.PrimaryKey("pk_ledger_entry_details", x => x.id);
                // Cascade means that deleting a ledger_entries row removes all of its detail rows
                // in the same statement, so code that deletes an entry does not need to delete its
                // lines first. Inserting a line whose ledger_entry_id matches no entry is
                // rejected.
                table.ForeignKey(
                    name: "fk_ledger_entry_details_ledger_entries_ledger_entry_id",
                    column: x => x.ledger_entry_id,
                    principalTable: "ledger_entries",
                    principalColumn: "id",
                    onDelete: ReferentialAction.Cascade);
                // Restrict means a department row that any detail line still references cannot be
                // deleted. department_id is nullable, so lines without a department are
                // unaffected. Its text type must be comparable with department.id for PostgreSQL
                // to accept the key.
                table.ForeignKey(
                    name: "fk_ledger_entry_details_department_department_id",
                    column: x => x.department_id,
                    principalTable: "department",
                    principalColumn: "id",
                    onDelete: ReferentialAction.Restrict);
            });

        // A rename keeps the column's type and its stored values, so whatever was in available1
        // appears under account_class_id. Down renames it back.
        migrationBuilder.RenameColumn(
            name: "available1",
            table: "gl_account",
            newName: "account_class_id");

        // A narrowing alter casts every stored value to integer, and PostgreSQL aborts the
        // statement if any value lies outside −2,147,483,648 to 2,147,483,647. For example, a
        // gl_adder of 3,000,000,000 stops the migration at this step.
        migrationBuilder.AlterColumn<int>(
            name: "gl_adder",
            table: "customer_type",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // Narrows the deposit line number. In-range values such as 1, 2 and 3 convert unchanged.
        migrationBuilder.AlterColumn<int>(
            name: "line_num",
            table: "deposit_detail",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // Only the type changes here. nullable is false before and after, so no null check or
        // default is involved.
        migrationBuilder.AlterColumn<int>(
            name: "fed_dependents",
            table: "employee",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // print_invoice_details selects invoice_detail.line_num, so it must be dropped before that
        // column's type can change. A plain DROP VIEW defaults to RESTRICT, so it fails if the
        // view is absent or if another object depends on it.
        migrationBuilder.Sql("DROP VIEW print_invoice_details");

        // This alter runs after the drop above. If the view were still present, PostgreSQL would
        // reject it.
        migrationBuilder.AlterColumn<int>(
            name: "line_num",
            table: "invoice_detail",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // Rebuilds the view with the same text Down uses, now over an integer line_num. Each line
        // takes its unit's print_mode from unit_print_modes, which becomes 'Print' when the unit
        // has no row there. Lines whose mode is 'Hide' are dropped. Otherwise a mode containing
        // 'Amount' nulls amount, 'Price' nulls list_price and sell_price, and 'Quantity' nulls
        // both quantities, where shipped_quantity comes from sell_quantity. Example: a line whose
        // unit is missing from unit_print_modes and whose amount is 0 shows mode 'Print' and a
        // null amount.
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

        // A lead_time such as 30 converts unchanged. A value beyond the integer range aborts this
        // statement.
        migrationBuilder.AlterColumn<int>(
            name: "lead_time",
            table: "item",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // job.change_orders becomes integer. The column stays non-null, so existing rows need no
        // default.
        migrationBuilder.AlterColumn<int>(
            name: "change_orders",
            table: "job",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // This is the same bigint-to-integer cast, and no view is dropped around it in this
        // migration.
        migrationBuilder.AlterColumn<int>(
            name: "times_backordered",
            table: "purchase_order",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // The two purchase_order_detail alters are independent of each other. Down reverses them
        // in the opposite order.
        migrationBuilder.AlterColumn<int>(
            name: "line_num",
            table: "purchase_order_detail",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // quantity_of_labels narrows to integer. Down widens it back first when undoing the
        // purchase_order_detail changes.
        migrationBuilder.AlterColumn<int>(
            name: "quantity_of_labels",
            table: "purchase_order_detail",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // sales_orders_view selects from sales_order_line_items_view, so it must be dropped first.
        // Dropping the line-items view while this one still depends on it would fail.
        migrationBuilder.Sql("DROP VIEW sales_orders_view");
        // This view selects li.* and therefore reads line_num, which blocks the type change below
        // until the view is gone.
        migrationBuilder.Sql("DROP VIEW sales_order_line_items_view");

        // With both views dropped, no view depends on this column, so it can now be narrowed.
        migrationBuilder.AlterColumn<int>(
            name: "line_num",
            table: "sales_order_line_items",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // Created before sales_orders_view because that view reads from this one. PostgreSQL
        // expands li.* when a view is created, so the view's column list is fixed to the table's
        // columns at this moment, with line_num now integer.
        migrationBuilder.Sql(@"
CREATE VIEW sales_order_line_items_view AS
SELECT li.*
FROM sales_order_line_items li
");

        // Gives each sales order an order_total by summing amount over its line items. The LEFT
        // JOIN keeps orders that have no lines, and COALESCE turns their missing sum into 0.
        // Example: lines of 40 and 60 give 100, and an order with no lines gives 0. SUM ignores
        // lines whose amount is null.
        migrationBuilder.Sql(@"
CREATE VIEW sales_orders_view AS
SELECT s.*, COALESCE(i.order_total, 0) order_total
FROM sales_orders s
	LEFT JOIN (
		SELECT sales_order_id, SUM(amount) order_total
		FROM sales_order_line_items_view
		GROUP BY sales_order_id
	) i ON i.sales_order_id = s.id
");

        // This block narrows fourteen system_setup columns, one alter each. Each alter is
        // independent, so their relative order does not affect the result, and Down widens the
        // same fourteen in reverse.
        migrationBuilder.AlterColumn<int>(
            name: "apgl_adder",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // A stored number above 2,147,483,647 makes this cast fail and halts the migration.
        migrationBuilder.AlterColumn<int>(
            name: "auto_backup_user_number",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // Small counts such as 12 convert unchanged.
        migrationBuilder.AlterColumn<int>(
            name: "current_period_number",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // Each ALTER COLUMN TYPE from bigint to integer rewrites the table, so system_setup is
        // rewritten once per column in this block.
        migrationBuilder.AlterColumn<int>(
            name: "department_start_number",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // fc_days narrows like the others, and non-null stays non-null.
        migrationBuilder.AlterColumn<int>(
            name: "fc_days",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // fc_days_free gets the same bigint-to-integer change.
        migrationBuilder.AlterColumn<int>(
            name: "fc_days_free",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // A count above the integer maximum makes the alter fail rather than truncate the value.
        migrationBuilder.AlterColumn<int>(
            name: "number_of_ar_invoices",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // ot_per_days becomes integer, and any value outside the 32-bit range stops the step.
        migrationBuilder.AlterColumn<int>(
            name: "ot_per_days",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // ot_per_end_day becomes integer.
        migrationBuilder.AlterColumn<int>(
            name: "ot_per_end_day",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // Once this column is integer it holds at most 2,147,483,647, so any code that increments
        // it has to stay under that limit.
        migrationBuilder.AlterColumn<int>(
            name: "paycheck_sequence_number",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // A value of 12 stays 12, since only the storage width changes.
        migrationBuilder.AlterColumn<int>(
            name: "periods_per_year",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // subcontract_adder becomes integer.
        migrationBuilder.AlterColumn<int>(
            name: "subcontract_adder",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // year_beginning_field_number becomes integer.
        migrationBuilder.AlterColumn<int>(
            name: "year_beginning_field_number",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // A month number such as 12 is unchanged by the cast.
        migrationBuilder.AlterColumn<int>(
            name: "year_end_month",
            table: "system_setup",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // This is the last alter that needs no view drop before the work-order view sequence.
        migrationBuilder.AlterColumn<int>(
            name: "orig_net_days",
            table: "vendor",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // print_work_order_details reads work_order_detail.line_num, so it is dropped before the
        // alter for the same reason as the invoice view.
        migrationBuilder.Sql("DROP VIEW print_work_order_details");

        // This column is narrowed only while the view is absent.
        migrationBuilder.AlterColumn<int>(
            name: "line_num",
            table: "work_order_detail",
            type: "integer",
            nullable: false,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: false);

        // Same query as print_invoice_details but over work_order_detail, so the two texts need to
        // change together to stay alike. The ->> operator yields text, so taxable and the
        // quote_pricing flags come out as text, not boolean, while -> keeps lot_numbers and
        // serial_numbers as JSON. A JobClassId of '' becomes null. A weight of spaces only is
        // stripped to '' by REPLACE and yields null instead of a numeric cast error. Zero cost and
        // zero gl_account_id also become null.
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
    /// Undoes Up in reverse order: views around each column change are dropped and recreated,
    /// columns widen from integer back to bigint, the rename is reversed, and the new ledger tables
    /// are dropped while the old ones are recreated empty. As a last step it creates or replaces a
    /// three-year totals function. Widening cannot fail on range, because every integer fits in
    /// bigint.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The work-order view comes first because Up handled it last, and it must be gone before
        // its line_num can change type.
        migrationBuilder.Sql("DROP VIEW print_work_order_details");

        // A cast from integer to bigint cannot overflow, so this succeeds for any stored value.
        migrationBuilder.AlterColumn<long>(
            name: "line_num",
            table: "work_order_detail",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // Same text as Up's version, recreated so the view picks up line_num as bigint. The first
        // LATERAL computes the effective print_mode once per row, so the second LATERAL and the
        // WHERE clause both use that one value.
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

        // vendor.orig_net_days widens back to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "orig_net_days",
            table: "vendor",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // The system_setup columns widen in the reverse of Up's order, starting with
        // year_end_month.
        migrationBuilder.AlterColumn<long>(
            name: "year_end_month",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // year_beginning_field_number returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "year_beginning_field_number",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // subcontract_adder returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "subcontract_adder",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // periods_per_year returns to bigint, and its values are kept as they are.
        migrationBuilder.AlterColumn<long>(
            name: "periods_per_year",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // paycheck_sequence_number returns to bigint, which raises its upper limit again.
        migrationBuilder.AlterColumn<long>(
            name: "paycheck_sequence_number",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // ot_per_end_day returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "ot_per_end_day",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // ot_per_days returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "ot_per_days",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // number_of_ar_invoices returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "number_of_ar_invoices",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // fc_days_free returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "fc_days_free",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // fc_days returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "fc_days",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // department_start_number returns to bigint. Like each alter here, it rewrites
        // system_setup.
        migrationBuilder.AlterColumn<long>(
            name: "department_start_number",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // current_period_number returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "current_period_number",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // auto_backup_user_number returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "auto_backup_user_number",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // apgl_adder is the last system_setup column widened, mirroring its place as the first one
        // narrowed in Up.
        migrationBuilder.AlterColumn<long>(
            name: "apgl_adder",
            table: "system_setup",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // As in Up, the aggregating view is dropped before the line-items view it reads from.
        migrationBuilder.Sql("DROP VIEW sales_orders_view");
        // Removed so that sales_order_line_items.line_num can widen.
        migrationBuilder.Sql("DROP VIEW sales_order_line_items_view");

        // After this, li.* in the recreated view exposes line_num as bigint.
        migrationBuilder.AlterColumn<long>(
            name: "line_num",
            table: "sales_order_line_items",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // This view must exist before sales_orders_view is created, since that view selects from
        // it.
        migrationBuilder.Sql(@"
CREATE VIEW sales_order_line_items_view AS
SELECT li.*
FROM sales_order_line_items li
");

        // Same order_total query as in Up, so COALESCE still yields 0 for orders without lines.
        migrationBuilder.Sql(@"
CREATE VIEW sales_orders_view AS
SELECT s.*, COALESCE(i.order_total, 0) order_total
FROM sales_orders s
	LEFT JOIN (
		SELECT sales_order_id, SUM(amount) order_total
		FROM sales_order_line_items_view
		GROUP BY sales_order_id
	) i ON i.sales_order_id = s.id
");
        // quantity_of_labels widens first, because Up narrowed it last.
        migrationBuilder.AlterColumn<long>(
            name: "quantity_of_labels",
            table: "purchase_order_detail",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // purchase_order_detail.line_num widens back to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "line_num",
            table: "purchase_order_detail",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // times_backordered returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "times_backordered",
            table: "purchase_order",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // change_orders returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "change_orders",
            table: "job",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // lead_time returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "lead_time",
            table: "item",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // The invoice view is dropped before its column changes, as in Up.
        migrationBuilder.Sql("DROP VIEW print_invoice_details");

        // invoice_detail.line_num widens while no view depends on it.
        migrationBuilder.AlterColumn<long>(
            name: "line_num",
            table: "invoice_detail",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // Same text as Up's version. A unit mapped to 'Hide' removes the line entirely, while a
        // unit with no mapping falls back to 'Print' and keeps every figure except zeros, which
        // show as null.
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

        // fed_dependents returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "fed_dependents",
            table: "employee",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // deposit_detail.line_num returns to bigint.
        migrationBuilder.AlterColumn<long>(
            name: "line_num",
            table: "deposit_detail",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // customer_type.gl_adder returns to bigint, which completes the widening.
        migrationBuilder.AlterColumn<long>(
            name: "gl_adder",
            table: "customer_type",
            type: "bigint",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldNullable: false);

        // The values move back under the old name available1, and the type is unchanged.
        migrationBuilder.RenameColumn(
            name: "account_class_id",
            table: "gl_account",
            newName: "available1");

        // ledger_entry_details must be dropped before ledger_entries, because its foreign key
        // references that table and a plain DROP TABLE refuses to drop a referenced table. All
        // ledger entry rows are discarded.
        migrationBuilder.DropTable(
            name: "ledger_entry_details");

        // With nothing referencing it any longer, ledger_entries can be dropped.
        migrationBuilder.DropTable(
            name: "ledger_entries");

        // Recreates the old header table with no rows. id is an identity column again, while total
        // and original_amount are declared as text. The date columns map to DateTime but are
        // stored as PostgreSQL date.
        migrationBuilder.CreateTable(
            name: "ledger",
            columns: table => new
            {
                id = table.Column<long>(type: "bigint", nullable: false)
                    .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                available1 = table.Column<string>(type: "text", nullable: true),
                available2 = table.Column<string>(type: "text", nullable: true),
                date = table.Column<DateTime>(type: "date", nullable: true),
                reversing_entry_id = table.Column<long>(type: "bigint", nullable: false),
                modified_date = table.Column<DateTime>(type: "date", nullable: true),
                br_id = table.Column<string>(type: "text", nullable: true),
                vendor_number = table.Column<string>(type: "text", nullable: true),
                company_number = table.Column<string>(type: "text", nullable: true),
                ledger_type = table.Column<string>(type: "text", nullable: true),
                employee_number = table.Column<string>(type: "text", nullable: true),
                total = table.Column<string>(type: "text", nullable: true),
                original_amount = table.Column<string>(type: "text", nullable: true),
                customer_number = table.Column<string>(type: "text", nullable: true),
                reference_id = table.Column<long>(type: "bigint", nullable: false),
                available4 = table.Column<string>(type: "text", nullable: true),
                adopted_date = table.Column<DateTime>(type: "date", nullable: true),
                system_generated = table.Column<string>(type: "text", nullable: true),
                survey_response_id = table.Column<string>(type: "text", nullable: true)
            },
            constraints: table =>
            {
                // Primary key on id. The ledger_detail table recreated below declares no foreign
                // key to it.
                table.PrimaryKey("pk_ledger", x => x.id);
            });

        // Recreates the old detail table empty. Unlike ledger, its id has no identity annotation,
        // so every insert must supply id itself. The numeric(28,2) columns such as total store a
        // value of 19.999 as 20.00.
        migrationBuilder.CreateTable(
            name: "ledger_detail",
            columns: table => new
            {
                id = table.Column<long>(type: "bigint", nullable: false),
                line_num = table.Column<long>(type: "bigint", nullable: false),
                br_id = table.Column<string>(type: "text", nullable: true),
                reference_account_id = table.Column<long>(type: "bigint", nullable: false),
                total = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                original_amount = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                available1 = table.Column<string>(type: "text", nullable: true),
                available2 = table.Column<string>(type: "text", nullable: true),
                exchange_rate = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                tax_amount = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                description = table.Column<string>(type: "text", nullable: true),
                available3 = table.Column<string>(type: "text", nullable: true),
                base_amount = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                company_id = table.Column<string>(type: "text", nullable: true),
                company_class_id = table.Column<string>(type: "text", nullable: true),
                department_id = table.Column<string>(type: "text", nullable: true),
                name_class_id = table.Column<string>(type: "text", nullable: true),
                transaction_class_id = table.Column<string>(type: "text", nullable: true),
                adopted_date = table.Column<string>(type: "text", nullable: true),
                original_base_amount = table.Column<string>(type: "text", nullable: true),
                mapped_account_id = table.Column<string>(type: "text", nullable: true)
            },
            constraints: table =>
            {
                // The key is on id only, and no link to ledger is declared.
                table.PrimaryKey("pk_ledger_detail", x => x.id);
            });
        // Creates or replaces a function that, for each GL account in the given id range, returns
        // up to 37 period end dates and their totals as columns. It calls
        // gl_accounts_period_end_totals with 36 and joins each account's dates and totals into two
        // comma-separated strings with the same ORDER BY, so position n in both strings refers to
        // the same period. Years sort newest first and periods run ascending within a year, so the
        // latest year fills period1 onward. split_part then cuts both strings back into columns.
        migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_period_end_totals_3_years(
	start_gl_id bigint,
	end_gl_id bigint,
	end_date date)
    RETURNS TABLE(account_id bigint, period1 date, period2 date, period3 date, period4 date, period5 date, period6 date, period7 date, period8 date, period9 date, period10 date, period11 date, period12 date, period13 date, period14 date, period15 date, period16 date, period17 date, period18 date, period19 date, period20 date, period21 date, period22 date, period23 date, period24 date, period25 date, period26 date, period27 date, period28 date, period29 date, period30 date, period31 date, period32 date, period33 date, period34 date, period35 date, period36 date, period37 date, period1_total numeric, period2_total numeric, period3_total numeric, period4_total numeric, period5_total numeric, period6_total numeric, period7_total numeric, period8_total numeric, period9_total numeric, period10_total numeric, period11_total numeric, period12_total numeric, period13_total numeric, period14_total numeric, period15_total numeric, period16_total numeric, period17_total numeric, period18_total numeric, period19_total numeric, period20_total numeric, period21_total numeric, period22_total numeric, period23_total numeric, period24_total numeric, period25_total numeric, period26_total numeric, period27_total numeric, period28_total numeric, period29_total numeric, period30_total numeric, period31_total numeric, period32_total numeric, period33_total numeric, period34_total numeric, period35_total numeric, period36_total numeric, period37_total numeric) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
WITH accounts AS (
	SELECT account_id, 
		string_agg(period_end::text, ',' ORDER BY DATE_TRUNC('Year', period_end) DESC, period_end) AS periods, 
		string_agg(total_amount::text, ',' ORDER BY DATE_TRUNC('Year', period_end) DESC, period_end) AS period_totals
	FROM gl_accounts_period_end_totals(start_gl_id, end_gl_id, end_date, 36)
	GROUP BY account_id
)
SELECT account_id, 
	date(split_part(periods, ',', 1)) AS period1,
	date(split_part(periods, ',', 2)) AS period2,
	date(split_part(periods, ',', 3)) AS period3,
	date(split_part(periods, ',', 4)) AS period4,
	date(split_part(periods, ',', 5)) AS period5,
	date(split_part(periods, ',', 6)) AS period6,
	date(split_part(periods, ',', 7)) AS period7,
	date(split_part(periods, ',', 8)) AS period8,
	date(split_part(periods, ',', 9)) AS period9,
	date(split_part(periods, ',', 10)) AS period10,
	date(split_part(periods, ',', 11)) AS period11,
	date(split_part(periods, ',', 12)) AS period12,
	date(split_part(periods, ',', 13)) AS period13,
	date(split_part(periods, ',', 14)) AS period14,
	date(split_part(periods, ',', 15)) AS period15,
	date(split_part(periods, ',', 16)) AS period16,
	date(split_part(periods, ',', 17)) AS period17,
	date(split_part(periods, ',', 18)) AS period18,
	date(split_part(periods, ',', 19)) AS period19,
	date(split_part(periods, ',', 20)) AS period20,
	date(split_part(periods, ',', 21)) AS period21,
	date(split_part(periods, ',', 22)) AS period22,
	date(split_part(periods, ',', 23)) AS period23,
	date(split_part(periods, ',', 24)) AS period24,
	date(split_part(periods, ',', 25)) AS period25,
	date(split_part(periods, ',', 26)) AS period26,
	date(split_part(periods, ',', 27)) AS period27,
	date(split_part(periods, ',', 28)) AS period28,
	date(split_part(periods, ',', 29)) AS period29,
	date(split_part(periods, ',', 30)) AS period30,
	date(split_part(periods, ',', 31)) AS period31,
	date(split_part(periods, ',', 32)) AS period32,
	date(split_part(periods, ',', 33)) AS period33,
	date(split_part(periods, ',', 34)) AS period34,
	date(split_part(periods, ',', 35)) AS period35,
	date(split_part(periods, ',', 36)) AS period36,
	date(split_part(periods, ',', 37)) AS period37,
	split_part(period_totals, ',', 1)::numeric AS period1_total,
	split_part(period_totals, ',', 2)::numeric AS period2_total,
	split_part(period_totals, ',', 3)::numeric AS period3_total,
	split_part(period_totals, ',', 4)::numeric AS period4_total,
	split_part(period_totals, ',', 5)::numeric AS period5_total,
	split_part(period_totals, ',', 6)::numeric AS period6_total,
	split_part(period_totals, ',', 7)::numeric AS period7_total,
	split_part(period_totals, ',', 8)::numeric AS period8_total,
	split_part(period_totals, ',', 9)::numeric AS period9_total,
	split_part(period_totals, ',', 10)::numeric AS period10_total,
	split_part(period_totals, ',', 11)::numeric AS period11_total,
	split_part(period_totals, ',', 12)::numeric AS period12_total,
	split_part(period_totals, ',', 13)::numeric AS period13_total,
	split_part(period_totals, ',', 14)::numeric AS period14_total,
	split_part(period_totals, ',', 15)::numeric AS period15_total,
	split_part(period_totals, ',', 16)::numeric AS period16_total,
	split_part(period_totals, ',', 17)::numeric AS period17_total,
	split_part(period_totals, ',', 18)::numeric AS period18_total,
	split_part(period_totals, ',', 19)::numeric AS period19_total,
	split_part(period_totals, ',', 20)::numeric AS period20_total,
	split_part(period_totals, ',', 21)::numeric AS period21_total,
	split_part(period_totals, ',', 22)::numeric AS period22_total,
	split_part(period_totals, ',', 23)::numeric AS period23_total,
	split_part(period_totals, ',', 24)::numeric AS period24_total,
	split_part(period_totals, ',', 25)::numeric AS period25_total,
	split_part(period_totals, ',', 26)::numeric AS period26_total,
	split_part(period_totals, ',', 27)::numeric AS period27_total,
	split_part(period_totals, ',', 28)::numeric AS period28_total,
	split_part(period_totals, ',', 29)::numeric AS period29_total,
	split_part(period_totals, ',', 30)::numeric AS period30_total,
	split_part(period_totals, ',', 31)::numeric AS period31_total,
	split_part(period_totals, ',', 32)::numeric AS period32_total,
	split_part(period_totals, ',', 33)::numeric AS period33_total,
	split_part(period_totals, ',', 34)::numeric AS period34_total,
	split_part(period_totals, ',', 35)::numeric AS period35_total,
	split_part(period_totals, ',', 36)::numeric AS period36_total,
	split_part(period_totals, ',', 37)::numeric AS period37_total
FROM accounts
$BODY$;
");
    }
}
