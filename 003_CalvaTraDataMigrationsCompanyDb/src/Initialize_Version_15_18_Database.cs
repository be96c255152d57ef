/*
 * Creates the company schema on PostgreSQL through Npgsql in a single EF Core migration. Up
 * registers three extensions and an enum type, then creates the tables, putting each foreign key's
 * target table ahead of the table that points at it. It then adds two views over sales orders, and
 * last the search-term functions and the row triggers that keep five terms tables in step with
 * customer, vendor, employee, name and zip_code. Down removes everything in reverse dependency
 * order: triggers before their functions, functions before the tables whose row types they take,
 * views before their base tables, children before parents, and the enum type last.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NpgsqlTypes;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <summary>
    /// The company schema as of version 15.18: the tables, columns, keys, functions and views that
    /// the later migrations find in place, and the tables of the company records that no later
    /// migration creates. An imported database starts from this migration.
    /// </summary>
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200201201736_Initialize_Version_15.18_Database")]
    public partial class Initialize_Version_15_18_Database : Migration
    {
        /// <summary>
        /// EF Core runs a migration's commands inside a transaction on PostgreSQL, and none of the
        /// Sql calls here passes suppressTransaction, so an error in any statement also undoes the
        /// tables already made in this Up. The statements run in the order written. That order is
        /// what lets each foreign key find its target table, and what lets the functions at the end
        /// name row types and tables created above them.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Npgsql turns each PostgresExtension annotation into CREATE EXTENSION IF NOT EXISTS.
            // It turns the Enum annotation into CREATE TYPE item_serialization_mode AS ENUM with
            // the labels in the order given, so NotRequired sorts before SerialNumber wherever the
            // type is compared or ordered. This step must come before the tables, because postgis
            // supplies the geometry type that locations.coordinates uses and CREATE TABLE fails on
            // a type that doesn't exist yet.
            migrationBuilder.AlterDatabase()
                .Annotation("Npgsql:PostgresExtension:citext", ",,")
                .Annotation("Npgsql:PostgresExtension:pg_trgm", ",,")
                .Annotation("Npgsql:PostgresExtension:postgis", ",,")
                .Annotation("Npgsql:Enum:item_serialization_mode", "NotRequired,SerialNumber");

            // Items are keyed by text, and item is created before scale_ticket because
            // scale_ticket's foreign key points here. Every numeric and bigint column, from
            // lead_time and list_price to inventory_adjust_ratio, is NOT NULL with no default, so
            // a plain INSERT that leaves one out fails. The text columns and the three change
            // dates may be null. upc is jsonb, so PostgreSQL parses it on write and rejects text
            // that isn't valid JSON. maximum, minimum, weight and the spare and custom columns are
            // text, so they compare as strings: '10' sorts before '9'.
            migrationBuilder.CreateTable(
                name: "item",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    lead_time = table.Column<long>(type: "bigint", nullable: false),
                    unit = table.Column<string>(type: "text", nullable: true),
                    list_price = table.Column<decimal>(type: "numeric", nullable: false),
                    sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    multiplier = table.Column<string>(type: "text", nullable: true),
                    book_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    print_code = table.Column<string>(type: "text", nullable: true),
                    maximum = table.Column<string>(type: "text", nullable: true),
                    minimum = table.Column<string>(type: "text", nullable: true),
                    discount_level_a = table.Column<string>(type: "text", nullable: true),
                    discount_level_b = table.Column<string>(type: "text", nullable: true),
                    discount_level_c = table.Column<string>(type: "text", nullable: true),
                    discount_level_d = table.Column<string>(type: "text", nullable: true),
                    group_id = table.Column<string>(type: "text", nullable: true),
                    location = table.Column<string>(type: "text", nullable: true),
                    price_update_id = table.Column<string>(type: "text", nullable: true),
                    additional_description = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    po_description = table.Column<string>(type: "text", nullable: true),
                    payroll_category_id = table.Column<string>(type: "text", nullable: true),
                    job_class_id = table.Column<string>(type: "text", nullable: true),
                    msrp = table.Column<decimal>(type: "numeric", nullable: false),
                    freight_adjustment = table.Column<decimal>(type: "numeric", nullable: false),
                    buy_case_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    restriction_id = table.Column<string>(type: "text", nullable: true),
                    quantity_per_label = table.Column<decimal>(type: "numeric", nullable: false),
                    core_charge_revision = table.Column<string>(type: "text", nullable: true),
                    activity_location = table.Column<string>(type: "text", nullable: true),
                    auto_order_item_id = table.Column<string>(type: "text", nullable: true),
                    commission_code = table.Column<string>(type: "text", nullable: true),
                    comment = table.Column<string>(type: "text", nullable: true),
                    new_price = table.Column<decimal>(type: "numeric", nullable: false),
                    stock_code = table.Column<string>(type: "text", nullable: true),
                    buy_description = table.Column<string>(type: "text", nullable: true),
                    manufacturer_and_code1 = table.Column<string>(type: "text", nullable: true),
                    manufacturer_and_code2 = table.Column<string>(type: "text", nullable: true),
                    manufacturer_and_code3 = table.Column<string>(type: "text", nullable: true),
                    upc = table.Column<string>(type: "jsonb", nullable: true),
                    new_item_id = table.Column<string>(type: "text", nullable: true),
                    weight = table.Column<string>(type: "text", nullable: true),
                    track_serial_number = table.Column<string>(type: "text", nullable: true),
                    pre_adjustment_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    special_discount = table.Column<string>(type: "text", nullable: true),
                    alternate_unit = table.Column<string>(type: "text", nullable: true),
                    alternate_list = table.Column<decimal>(type: "numeric", nullable: false),
                    custom1 = table.Column<string>(type: "text", nullable: true),
                    custom2 = table.Column<string>(type: "text", nullable: true),
                    custom3 = table.Column<string>(type: "text", nullable: true),
                    custom4 = table.Column<string>(type: "text", nullable: true),
                    custom5 = table.Column<string>(type: "text", nullable: true),
                    custom6 = table.Column<string>(type: "text", nullable: true),
                    custom7 = table.Column<string>(type: "text", nullable: true),
                    custom8 = table.Column<string>(type: "text", nullable: true),
                    inventory_adjust_item_id = table.Column<string>(type: "text", nullable: true),
                    inventory_adjust_ratio = table.Column<decimal>(type: "numeric", nullable: false),
                    options = table.Column<string>(type: "text", nullable: true),
                    where_used = table.Column<string>(type: "text", nullable: true),
                    pricing_formulas = table.Column<string>(type: "text", nullable: true),
                    order_multiple = table.Column<string>(type: "text", nullable: true),
                    count_quantity = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    spare8 = table.Column<string>(type: "text", nullable: true),
                    spare9 = table.Column<string>(type: "text", nullable: true),
                    spare10 = table.Column<string>(type: "text", nullable: true),
                    spare11 = table.Column<string>(type: "text", nullable: true),
                    spare12 = table.Column<string>(type: "text", nullable: true),
                    spare13 = table.Column<string>(type: "text", nullable: true),
                    spare14 = table.Column<string>(type: "text", nullable: true),
                    spare15 = table.Column<string>(type: "text", nullable: true),
                    spare16 = table.Column<string>(type: "text", nullable: true),
                    spare17 = table.Column<string>(type: "text", nullable: true),
                    spare18 = table.Column<string>(type: "text", nullable: true),
                    spare19 = table.Column<string>(type: "text", nullable: true),
                    spare20 = table.Column<string>(type: "text", nullable: true),
                    spare21 = table.Column<string>(type: "text", nullable: true),
                    spare22 = table.Column<string>(type: "text", nullable: true),
                    spare23 = table.Column<string>(type: "text", nullable: true),
                    spare24 = table.Column<string>(type: "text", nullable: true),
                    spare25 = table.Column<string>(type: "text", nullable: true),
                    spare26 = table.Column<string>(type: "text", nullable: true),
                    spare27 = table.Column<string>(type: "text", nullable: true),
                    spare28 = table.Column<string>(type: "text", nullable: true),
                    spare29 = table.Column<string>(type: "text", nullable: true),
                    spare30 = table.Column<string>(type: "text", nullable: true),
                    spare31 = table.Column<string>(type: "text", nullable: true),
                    spare32 = table.Column<string>(type: "text", nullable: true),
                    spare33 = table.Column<string>(type: "text", nullable: true),
                    book_changed = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    list_changed = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    price_change_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    taxable = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is case-sensitive text, so 'abc' and 'ABC' are two different items.
                    // fk_scale_ticket_item_item_id targets this key with Restrict, so PostgreSQL
                    // refuses to delete an item that any scale ticket names. Changing that item's
                    // id also fails, under the default no-action update rule, until every ticket
                    // naming it has been changed or removed.
                    table.PrimaryKey("pk_item", x => x.id);
                });

            // Parent of the four rental tables created next; it has to exist first because their
            // foreign keys name pk_rentals. added, updated, number, days, total and status are
            // required, while shipping_customer_id, customer_id, contract_id, hours_allowed and
            // the three dates may be null. number has no sequence and no unique index here, so
            // whatever writes a rental supplies it. status is a plain integer with no check
            // constraint, so any int value is accepted.
            migrationBuilder.CreateTable(
                name: "rentals",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    shipping_customer_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    number = table.Column<long>(type: "bigint", nullable: false),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    contract_id = table.Column<string>(type: "text", nullable: true),
                    delivery_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    pickup_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    deliver_by = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    days = table.Column<int>(type: "integer", nullable: false),
                    hours_allowed = table.Column<int?>(type: "integer", nullable: true),
                    total = table.Column<decimal>(type: "numeric", nullable: false),
                    status = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // The child tables point at this text key through nullable rental_id columns.
                    // PostgreSQL checks a foreign key only when the referencing value is not null,
                    // so a child row with rental_id null passes unchecked and belongs to no
                    // rental.
                    table.PrimaryKey("pk_rentals", x => x.id);
                });

            // One line per rented item. price and overage_charge are required numerics, while
            // list_price may be null, so a line with no list price stores null rather than 0.
            // item_id and group_id are plain text with no foreign key, so PostgreSQL doesn't check
            // them against item or rental_groups; only rental_id is checked, through the key
            // below.
            migrationBuilder.CreateTable(
                name: "rental_details",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    price = table.Column<decimal>(type: "numeric", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    item_group = table.Column<string>(type: "text", nullable: true),
                    group_id = table.Column<string>(type: "text", nullable: true),
                    list_price = table.Column<decimal?>(type: "numeric", nullable: true),
                    overage_charge = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_details", x => x.id);
                    // With Restrict, PostgreSQL refuses to delete a rental while any detail row
                    // still names it, so the details have to be deleted or pointed elsewhere
                    // first. Each rental child below carries the same rule. That is also why Down
                    // drops all four children before rentals: a table still referenced by a
                    // foreign key can't be dropped without CASCADE.
                    table.ForeignKey(
                        name: "fk_rental_details_rentals_rental_id",
                        column: x => x.rental_id,
                        principalTable: "rentals",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // quantity is a required integer, so it holds whole numbers up to 2147483647; an
            // insert above that fails with an out-of-range error instead of wrapping around.
            // charge and list_price are nullable numerics with no declared scale, so a value such
            // as 2.125 is kept exactly as given rather than rounded to two places.
            migrationBuilder.CreateTable(
                name: "rental_surcharges",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    charge = table.Column<decimal?>(type: "numeric", nullable: true),
                    quantity = table.Column<int>(type: "integer", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    list_price = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_surcharges", x => x.id);
                    // Restrict again: a rental that still has surcharges can't be deleted until
                    // they are gone. Surcharge rows with a null rental_id are not checked at all
                    // and stay in place whatever happens to rentals.
                    table.ForeignKey(
                        name: "fk_rental_surcharges_rentals_rental_id",
                        column: x => x.rental_id,
                        principalTable: "rentals",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // html_layout and signature are unbounded text. PostgreSQL compresses large values and
            // stores them out of line, so big layouts or signature data need no column change.
            // Each row read still fetches the whole value, though, unless the query leaves these
            // two columns out of its select list.
            migrationBuilder.CreateTable(
                name: "rental_contract_signatures",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    html_layout = table.Column<string>(type: "text", nullable: true),
                    signature = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_contract_signatures", x => x.id);
                    // Up creates this table after rentals and Down drops it before rentals, so
                    // neither direction ever trips this Restrict key while the schema is being
                    // built or removed.
                    table.ForeignKey(
                        name: "fk_rental_contract_signatures_rentals_rental_id",
                        column: x => x.rental_id,
                        principalTable: "rentals",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // hours is a required numeric with no scale limit, and status a required integer with
            // no check. maintenance_notes may be null. item_id is not a foreign key, so a log row
            // may name an item id that the item table doesn't hold.
            migrationBuilder.CreateTable(
                name: "rental_item_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    hours = table.Column<decimal>(type: "numeric", nullable: false),
                    maintenance_notes = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_item_logs", x => x.id);
                    // Like the other rental children, this key points at pk_rentals with Restrict.
                    // Since every log row with a rental_id pins that rental, deleting a rental
                    // means clearing its logs, details, surcharges and signatures first.
                    table.ForeignKey(
                        name: "fk_rental_item_logs_rentals_rental_id",
                        column: x => x.rental_id,
                        principalTable: "rentals",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Holds only its text key, so an insert needs nothing but an id that isn't taken yet.
            // Down drops it near the end, right after gl_account.
            migrationBuilder.CreateTable(
                name: "sms_messages",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_sms_messages", x => x.id);
                });

            // Accounts are keyed by bigint. The many *_gl_account_id columns elsewhere, in item,
            // system_setup, job, customer_type, payroll_category and others, share this type but
            // are not declared as foreign keys here. An account number that has no gl_account row
            // is therefore accepted, and deleting an account doesn't touch the rows that name it.
            // statement1type to statement3type, available0 and available1 are nullable text.
            migrationBuilder.CreateTable(
                name: "gl_account",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    statement1type = table.Column<string>(type: "text", nullable: true),
                    statement2type = table.Column<string>(type: "text", nullable: true),
                    statement3type = table.Column<string>(type: "text", nullable: true),
                    available0 = table.Column<string>(type: "text", nullable: true),
                    available1 = table.Column<string>(type: "text", nullable: true),
                    bank_access_token = table.Column<string>(type: "text", nullable: true),
                    bank_account_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_gl_account", x => x.id);
                });

            // Apart from id, credit_limit is the only required column. allow_late_charge is a
            // nullable boolean with three states, so WHERE allow_late_charge = false skips the
            // rows where it is null. setup_date has type date, which drops any time of day.
            // compile_customer_search_terms reads id, name, attention, street_address,
            // zip_code_id, zip_ext, email, office_phone, print_code, message1 to message3, alert,
            // contact_person, home_phone, fax, secondary_address and ship_address2 to
            // ship_address4, so renaming or dropping one of these makes the next customer write
            // fail inside the trigger.
            migrationBuilder.CreateTable(
                name: "customer",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    ship_residential_commercial = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    office_phone = table.Column<string>(type: "text", nullable: true),
                    home_phone = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    print_code = table.Column<string>(type: "text", nullable: true),
                    message1 = table.Column<string>(type: "text", nullable: true),
                    message2 = table.Column<string>(type: "text", nullable: true),
                    message3 = table.Column<string>(type: "text", nullable: true),
                    alert = table.Column<string>(type: "text", nullable: true),
                    contact_person = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    secondary_address = table.Column<string>(type: "text", nullable: true),
                    ship_address2 = table.Column<string>(type: "text", nullable: true),
                    ship_address3 = table.Column<string>(type: "text", nullable: true),
                    ship_address4 = table.Column<string>(type: "text", nullable: true),
                    mail_invoice = table.Column<string>(type: "text", nullable: true),
                    customer_type_id = table.Column<string>(type: "text", nullable: true),
                    ship_to_name_id = table.Column<string>(type: "text", nullable: true),
                    new_customer_id = table.Column<string>(type: "text", nullable: true),
                    credit_limit = table.Column<decimal>(type: "numeric", nullable: false),
                    allow_late_charge = table.Column<bool?>(type: "boolean", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true),
                    discount_level = table.Column<string>(type: "text", nullable: true),
                    remain_on_file = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    advertiser = table.Column<string>(type: "text", nullable: true),
                    billing = table.Column<string>(type: "text", nullable: true),
                    commission = table.Column<string>(type: "text", nullable: true),
                    zone = table.Column<string>(type: "text", nullable: true),
                    old_id = table.Column<string>(type: "text", nullable: true),
                    church_group = table.Column<string>(type: "text", nullable: true),
                    scan_words = table.Column<string>(type: "text", nullable: true),
                    drivers_license_id = table.Column<string>(type: "text", nullable: true),
                    prefix = table.Column<string>(type: "text", nullable: true),
                    field51 = table.Column<string>(type: "text", nullable: true),
                    field52 = table.Column<string>(type: "text", nullable: true),
                    field53 = table.Column<string>(type: "text", nullable: true),
                    field54 = table.Column<string>(type: "text", nullable: true),
                    field55 = table.Column<string>(type: "text", nullable: true),
                    field56 = table.Column<string>(type: "text", nullable: true),
                    recurring_charges1 = table.Column<string>(type: "text", nullable: true),
                    auto_add_items_to_invoice = table.Column<string>(type: "text", nullable: true),
                    setup_date = table.Column<DateTime?>(type: "date", nullable: true)
                },
                constraints: table =>
                {
                    // customer_search_terms rows carry the same id as the customer they describe.
                    // The trigger inserts, updates and deletes by that id, and both keys are
                    // unique, so each customer has at most one terms row.
                    table.PrimaryKey("pk_customer", x => x.id);
                });

            // Uses the same text id form as customer but has no foreign key to it, so a posted row
            // may exist before its customer does or after it is deleted. balance, order_deposits
            // and non_invoice_amount are nullable: SUM over a column skips null rows, but balance
            // + order_deposits is null as soon as either side is null.
            migrationBuilder.CreateTable(
                name: "customer_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    balance = table.Column<decimal?>(type: "numeric", nullable: true),
                    order_deposits = table.Column<decimal?>(type: "numeric", nullable: true),
                    non_invoice_amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_customer_posted", x => x.id);
                });

            // Invoices are keyed by bigint. Only id, orig_order_id and total_invoice are required;
            // the other money columns may be null. Every date here has type date, so a value
            // written at 14:30 reads back at 00:00 of the same day. forms is jsonb and must be
            // valid JSON. @operator is only C#'s escape for the keyword, and the column is named
            // operator. invoice_detail, invoice_dates, invoice_shipments and invoice_posted hold
            // the same bigint, none of them through a declared foreign key.
            migrationBuilder.CreateTable(
                name: "invoice",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    ship_to_name_id = table.Column<string>(type: "text", nullable: true),
                    slip_number = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    customer_po_number = table.Column<string>(type: "text", nullable: true),
                    orig_order_id = table.Column<long>(type: "bigint", nullable: false),
                    order_date = table.Column<DateTime?>(type: "date", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    total_invoice = table.Column<decimal>(type: "numeric", nullable: false),
                    total_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    back_order_amount_held = table.Column<decimal?>(type: "numeric", nullable: true),
                    due_date = table.Column<DateTime?>(type: "date", nullable: true),
                    discount_date = table.Column<DateTime?>(type: "date", nullable: true),
                    discount_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    delivery_date = table.Column<DateTime?>(type: "date", nullable: true),
                    date_back_ordered = table.Column<DateTime?>(type: "date", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    @operator = table.Column<string>(type: "text", nullable: true),
                    forms = table.Column<string>(type: "jsonb", nullable: true),
                    bill_code = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // No sequence or identity stands behind this key, so whatever creates an
                    // invoice chooses its number. A number already in use fails with a unique
                    // violation on pk_invoice; the database doesn't renumber it.
                    table.PrimaryKey("pk_invoice", x => x.id);
                });

            // tendered_details is jsonb. PostgreSQL parses it on write, rejects invalid JSON, and
            // keeps a binary form that doesn't preserve key order or repeated keys, keeping the
            // last value of a repeated key. Reading the column back can therefore give text that
            // differs from what was written while holding the same data.
            migrationBuilder.CreateTable(
                name: "deposit",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    amount_not_applied = table.Column<decimal?>(type: "numeric", nullable: true),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    tendered_details = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_deposit", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "deposit_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    discount_earned = table.Column<string>(type: "text", nullable: true),
                    payment_applied = table.Column<decimal?>(type: "numeric", nullable: true),
                    discount_applied = table.Column<decimal?>(type: "numeric", nullable: true),
                    invoice_id = table.Column<long?>(type: "bigint", nullable: true),
                    invoice_balance = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    // The key's index is ordered by id first and line_num second. It serves
                    // fetching all lines of one deposit (WHERE id = 7) and fetching a single line,
                    // but not a search by line_num alone. Every (id, line_num) key in this
                    // migration behaves the same way.
                    table.PrimaryKey("pk_deposit_detail", x => new { x.id, x.line_num });
                });

            // Company settings. StylesheetsService reads report_stylesheet_id from the row whose
            // id is '#' and treats null as no stylesheet chosen. Every bigint and numeric column
            // except field202 and field203 is NOT NULL with no default, so inserting a settings
            // row means supplying each of them, zero included. The text settings, system_date,
            // last_fc_date, logo and icon may be null; logo and icon are bytea and store raw
            // bytes.
            migrationBuilder.CreateTable(
                name: "system_setup",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    report_stylesheet_id = table.Column<string>(type: "text", nullable: true),
                    year_end_month = table.Column<long>(type: "bigint", nullable: false),
                    year_beginning_field_number = table.Column<long>(type: "bigint", nullable: false),
                    subcontract_adder = table.Column<long>(type: "bigint", nullable: false),
                    periods_per_year = table.Column<long>(type: "bigint", nullable: false),
                    paycheck_sequence_number = table.Column<long>(type: "bigint", nullable: false),
                    ot_per_end_day = table.Column<long>(type: "bigint", nullable: false),
                    ot_per_days = table.Column<long>(type: "bigint", nullable: false),
                    number_of_ar_invoices = table.Column<long>(type: "bigint", nullable: false),
                    fc_days_free = table.Column<long>(type: "bigint", nullable: false),
                    fc_days = table.Column<long>(type: "bigint", nullable: false),
                    department_start_number = table.Column<long>(type: "bigint", nullable: false),
                    current_period_number = table.Column<long>(type: "bigint", nullable: false),
                    auto_backup_user_number = table.Column<long>(type: "bigint", nullable: false),
                    apgl_adder = table.Column<long>(type: "bigint", nullable: false),
                    customer_company_id_format = table.Column<string>(type: "text", nullable: true),
                    customer_person_id_format = table.Column<string>(type: "text", nullable: true),
                    employee_id_format = table.Column<string>(type: "text", nullable: true),
                    name_company_id_format = table.Column<string>(type: "text", nullable: true),
                    name_person_id_format = table.Column<string>(type: "text", nullable: true),
                    vendor_company_id_format = table.Column<string>(type: "text", nullable: true),
                    vendor_person_id_format = table.Column<string>(type: "text", nullable: true),
                    ar_invoice_message = table.Column<string>(type: "text", nullable: true),
                    sale_start_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    customer_type = table.Column<string>(type: "text", nullable: true),
                    ap_ledger_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    payroll_cash_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    bank1gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    bank2gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    bank3gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    bank4gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    bank5gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    department_multiplier = table.Column<long>(type: "bigint", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    name_cont = table.Column<string>(type: "text", nullable: true),
                    short_name = table.Column<string>(type: "text", nullable: true),
                    initials = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    website = table.Column<string>(type: "text", nullable: true),
                    system_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    argl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    apgl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    inventory_start_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    inventory_end_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    inventory_reversal = table.Column<long>(type: "bigint", nullable: false),
                    retained_earnings_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    purchase_start_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    purchase_end_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    bank1name = table.Column<string>(type: "text", nullable: true),
                    special_alt_b_screens = table.Column<string>(type: "text", nullable: true),
                    bank2name = table.Column<string>(type: "text", nullable: true),
                    order_printer = table.Column<string>(type: "text", nullable: true),
                    bank3name = table.Column<string>(type: "text", nullable: true),
                    company_number = table.Column<string>(type: "text", nullable: true),
                    bank4name = table.Column<string>(type: "text", nullable: true),
                    label_printer = table.Column<string>(type: "text", nullable: true),
                    bank5name = table.Column<string>(type: "text", nullable: true),
                    floor_planning_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    inventory_markup = table.Column<decimal>(type: "numeric", nullable: false),
                    tax = table.Column<string>(type: "text", nullable: true),
                    fc_remark = table.Column<string>(type: "text", nullable: true),
                    fc_rate = table.Column<decimal>(type: "numeric", nullable: false),
                    fc_minimum_charge = table.Column<decimal>(type: "numeric", nullable: false),
                    fcgl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    compound_int = table.Column<string>(type: "text", nullable: true),
                    last_fc_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    maximum_proposal_id = table.Column<long>(type: "bigint", nullable: false),
                    customer_statement_report_number = table.Column<long>(type: "bigint", nullable: false),
                    lower_statement_limit = table.Column<decimal>(type: "numeric", nullable: false),
                    upper_statement_limit = table.Column<decimal>(type: "numeric", nullable: false),
                    ap_discount_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    suspense_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    suppress_stock_errors = table.Column<string>(type: "text", nullable: true),
                    price_update_id = table.Column<string>(type: "text", nullable: true),
                    ot_base = table.Column<decimal>(type: "numeric", nullable: false),
                    ot_factor = table.Column<decimal>(type: "numeric", nullable: false),
                    ap_closeout = table.Column<string>(type: "text", nullable: true),
                    auto_back_orders = table.Column<string>(type: "text", nullable: true),
                    print_customer_message_number = table.Column<long>(type: "bigint", nullable: false),
                    ar_discount_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    purchase_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    omit_company_heading_ar_invoice = table.Column<string>(type: "text", nullable: true),
                    ap_check_printer = table.Column<string>(type: "text", nullable: true),
                    gl_check_printer = table.Column<string>(type: "text", nullable: true),
                    ar_invoice_printer = table.Column<string>(type: "text", nullable: true),
                    ein = table.Column<string>(type: "text", nullable: true),
                    subcontract_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    ar_invoice_report_number = table.Column<long>(type: "bigint", nullable: false),
                    job_labor_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_material_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_sub_contract_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_ap_material_markup = table.Column<decimal>(type: "numeric", nullable: false),
                    job_ap_subcontract_markup = table.Column<decimal>(type: "numeric", nullable: false),
                    price_update_multiplier = table.Column<decimal>(type: "numeric", nullable: false),
                    billing_job_class_id = table.Column<string>(type: "text", nullable: true),
                    price_p_os = table.Column<string>(type: "text", nullable: true),
                    deposit_ticket_bank_account_id = table.Column<string>(type: "text", nullable: true),
                    create_quote_price_file = table.Column<string>(type: "text", nullable: true),
                    gl_statement_footnote = table.Column<string>(type: "text", nullable: true),
                    auto_post_deposits = table.Column<string>(type: "text", nullable: true),
                    ap_book_increase = table.Column<decimal>(type: "numeric", nullable: false),
                    pos_invoice_report_number = table.Column<long>(type: "bigint", nullable: false),
                    commission_sale_start_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    commission_sale_end_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    special_deposit_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    multi_location_id = table.Column<string>(type: "text", nullable: true),
                    field202 = table.Column<decimal?>(type: "numeric", nullable: true),
                    field203 = table.Column<decimal?>(type: "numeric", nullable: true),
                    logo = table.Column<byte[]>(type: "bytea", nullable: true),
                    icon = table.Column<byte[]>(type: "bytea", nullable: true)
                },
                constraints: table =>
                {
                    // Because the key is unique, at most one row has id '#'. GetReportStylesheet
                    // and its async twin take the first match and need no ordering. Deleting that
                    // row makes both return null, the same result as a null report_stylesheet_id.
                    table.PrimaryKey("pk_system_setup", x => x.id);
                });

            // prior_month1 to prior_month28 are separate nullable columns, not an array, so a
            // total over a span must name each column. prior_month1 + prior_month2 is null if
            // either is null; wrapping each term in COALESCE gives 10 + 0 = 10 instead. prior_ytd
            // and prior2year sit beside them, also nullable. post_date is a date and holds no time
            // of day.
            migrationBuilder.CreateTable(
                name: "gl_account_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    post_date = table.Column<DateTime?>(type: "date", nullable: true),
                    mtd_total = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month1 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month2 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month3 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month4 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month5 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month6 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month7 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month8 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month9 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month10 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month11 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month12 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month13 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month14 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month15 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month16 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month17 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month18 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month19 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month20 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month21 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month22 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month23 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month24 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month25 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month26 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month27 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month28 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_ytd = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior2year = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_gl_account_posted", x => x.id);
                });

            // ledger_a through ledger_g each get a header table of this shape and a detail table
            // keyed by (id, line_num). The seven pairs are written out separately, so a column
            // change made to one pair leaves the other six as they are. Headers and details share
            // the id value without a declared foreign key.
            migrationBuilder.CreateTable(
                name: "ledger_a_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_a_transaction", x => x.id);
                });

            // account_id, amount and remark may each be null, so a line can be stored before its
            // account or amount is known. The database doesn't keep the header's total_amount
            // equal to the sum of its lines' amount; the writer keeps the two in step.
            migrationBuilder.CreateTable(
                name: "ledger_a_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_a_transaction_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "ledger_b_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_b_transaction", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_b_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_b_transaction_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "ledger_c_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_c_transaction", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_c_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_c_transaction_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "ledger_d_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_d_transaction", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_d_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_d_transaction_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "ledger_e_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_e_transaction", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_e_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_e_transaction_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "ledger_f_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_f_transaction", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_f_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_f_transaction_detail", x => new { x.id, x.line_num });
                });

            // The last of the seven ledger pairs. Down removes the pairs from g back to a, each
            // detail table just before its header, the reverse of the order used here.
            migrationBuilder.CreateTable(
                name: "ledger_g_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_g_transaction", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_g_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_g_transaction_detail", x => new { x.id, x.line_num });
                });

            // apprentice_rate is numeric(28,2), so PostgreSQL rounds it to two decimals on write,
            // half away from zero: 12.345 is stored as 12.35, and at most 26 digits fit before the
            // point. The other numerics keep the scale they are given. fed_dependents and
            // next_time_card_to_pay_id are required bigints, and the five dates are nullable
            // timestamps without time zone. The deduction and earning amounts are NOT NULL
            // numerics, while their code columns are nullable text.
            migrationBuilder.CreateTable(
                name: "employee",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    ss = table.Column<string>(type: "text", nullable: true),
                    drivers_license_id = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    workman_comp_id = table.Column<string>(type: "text", nullable: true),
                    apprentice_rate = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    fed_dependents = table.Column<long>(type: "bigint", nullable: false),
                    marital_status = table.Column<string>(type: "text", nullable: true),
                    pay_frequency = table.Column<string>(type: "text", nullable: true),
                    state_credit = table.Column<decimal>(type: "numeric", nullable: false),
                    birth_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    hire_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    termination_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    review_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    last_raise_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    extra_fed_wh = table.Column<decimal>(type: "numeric", nullable: false),
                    fed_wh_exempt = table.Column<string>(type: "text", nullable: true),
                    state_id = table.Column<string>(type: "text", nullable: true),
                    extra_state_wh = table.Column<decimal>(type: "numeric", nullable: false),
                    state_exempt = table.Column<string>(type: "text", nullable: true),
                    other_state_id = table.Column<string>(type: "text", nullable: true),
                    extra_other_state_wh = table.Column<decimal>(type: "numeric", nullable: false),
                    other_state_exempt = table.Column<string>(type: "text", nullable: true),
                    local_wh_id = table.Column<string>(type: "text", nullable: true),
                    extra_local_wh = table.Column<decimal>(type: "numeric", nullable: false),
                    local_wh_exempt = table.Column<string>(type: "text", nullable: true),
                    other_wh1 = table.Column<string>(type: "text", nullable: true),
                    extra_other_wh1 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wh_exempt1 = table.Column<string>(type: "text", nullable: true),
                    other_wh2 = table.Column<string>(type: "text", nullable: true),
                    extra_other_wh2 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wh_exempt2 = table.Column<string>(type: "text", nullable: true),
                    ded_earn1 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt1 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct1 = table.Column<decimal>(type: "numeric", nullable: false),
                    ded_earn2 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt2 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct2 = table.Column<decimal>(type: "numeric", nullable: false),
                    pay_earn3 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt3 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct3 = table.Column<decimal>(type: "numeric", nullable: false),
                    pay_earn4 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt4 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct4 = table.Column<decimal>(type: "numeric", nullable: false),
                    ded_earn5 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt5 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct5 = table.Column<decimal>(type: "numeric", nullable: false),
                    ded_earn6 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt6 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct6 = table.Column<decimal>(type: "numeric", nullable: false),
                    ded_earn7 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt7 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct7 = table.Column<decimal>(type: "numeric", nullable: false),
                    deduct_once1 = table.Column<string>(type: "text", nullable: true),
                    deduct_once2 = table.Column<string>(type: "text", nullable: true),
                    fica_exempt = table.Column<string>(type: "text", nullable: true),
                    futa_exempt = table.Column<string>(type: "text", nullable: true),
                    sui_exempt = table.Column<string>(type: "text", nullable: true),
                    insurance = table.Column<decimal>(type: "numeric", nullable: false),
                    classification = table.Column<string>(type: "text", nullable: true),
                    other_status = table.Column<string>(type: "text", nullable: true),
                    federal_status = table.Column<string>(type: "text", nullable: true),
                    pension_plan = table.Column<string>(type: "text", nullable: true),
                    other_dependents = table.Column<string>(type: "text", nullable: true),
                    time_clock = table.Column<string>(type: "text", nullable: true),
                    note = table.Column<string>(type: "text", nullable: true),
                    federal_wage_adjustment = table.Column<decimal>(type: "numeric", nullable: false),
                    fringe_benefits = table.Column<decimal>(type: "numeric", nullable: false),
                    automatic_vacation = table.Column<string>(type: "text", nullable: true),
                    automatic_over_time = table.Column<string>(type: "text", nullable: true),
                    break_item_id = table.Column<string>(type: "text", nullable: true),
                    custom1 = table.Column<string>(type: "text", nullable: true),
                    custom2 = table.Column<string>(type: "text", nullable: true),
                    last_time_card_paid_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    next_time_card_to_pay_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // employee_search_terms rows use this same text id. The employee trigger
                    // deletes the terms row when the employee is deleted and upserts it on every
                    // insert or update.
                    table.PrimaryKey("pk_employee", x => x.id);
                });

            // prior_bough_quantity is text, so a sum over it needs a cast such as
            // prior_bough_quantity::numeric, and that cast fails on any value that isn't a number.
            // The id has no foreign key to item.
            migrationBuilder.CreateTable(
                name: "item_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    prior_bough_quantity = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_item_posted", x => x.id);
                });

            // The report catalogue that ReportsService reads and writes. definition takes the
            // packaged report bytes that SaveReportWithBytes stores, cram_id is what
            // GetByCramIdAsync filters on, and print_channel_id names the print_channels row that
            // GetByCramIdAsync loads, without a declared foreign key. print_channel_id is a
            // required integer, so every report row carries some number there. added and updated
            // are required; SaveReportWithBytes sets both from its date for a new report and only
            // updated for an existing one.
            migrationBuilder.CreateTable(
                name: "reports",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    cram_id = table.Column<string>(type: "text", nullable: true),
                    default_parameters = table.Column<string>(type: "text", nullable: true),
                    print_channel_id = table.Column<int>(type: "integer", nullable: false),
                    definition = table.Column<byte[]>(type: "bytea", nullable: true)
                },
                constraints: table =>
                {
                    // The text key compares case-sensitively in PostgreSQL, so GetById('a', …)
                    // doesn't find a report stored as 'A'. SaveReportWithBytes takes the id from
                    // the file name without extension, so 'Sales.trdp' and 'sales.trdp' give two
                    // different ids.
                    table.PrimaryKey("pk_reports", x => x.id);
                });

            // StylesheetsService.UploadAsync writes here. id is the uploaded file name without
            // extension, and styles holds the whole file as bytes, replaced on each later upload
            // with the same id. SeedStylesheetsAsync uploads each shipped *.xml this way, and
            // system_setup.report_stylesheet_id names the row used for reports.
            migrationBuilder.CreateTable(
                name: "report_stylesheets",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    styles = table.Column<byte[]>(type: "bytea", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_report_stylesheets", x => x.id);
                });

            // Links reports to report_categories by their text ids, keyed by (report_id,
            // category_id), so each pair is stored once and a second insert of the same pair
            // fails. report_is_custom is a required boolean. Neither id column is a declared
            // foreign key, so a link may name a report or category that no longer exists.
            migrationBuilder.CreateTable(
                name: "report_category_links",
                columns: table => new
                {
                    report_id = table.Column<string>(type: "text", nullable: false),
                    category_id = table.Column<string>(type: "text", nullable: false),
                    report_is_custom = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_report_category_links", x => new { x.report_id, x.category_id });
                });

            // added and updated are timestamp without time zone: PostgreSQL stores the clock value
            // as given and no zone, so the writer decides whether it holds local time or UTC, and
            // mixing the two makes ordering by these columns misleading. parent_policy_id is
            // nullable text with no foreign key.
            migrationBuilder.CreateTable(
                name: "report_categories",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    parent_policy_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_report_categories", x => x.id);
                });

            // terms is jsonb here, unlike the text terms of customer, vendor and invoice, so it
            // must be valid JSON. po_id is a required bigint, so a bill with no purchase order
            // still needs some value in it. date_received and control_date are dates with no time
            // of day.
            migrationBuilder.CreateTable(
                name: "bill",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    pay_code = table.Column<string>(type: "text", nullable: true),
                    date_received = table.Column<DateTime?>(type: "date", nullable: true),
                    control_date = table.Column<DateTime?>(type: "date", nullable: true),
                    total_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    terms = table.Column<string>(type: "jsonb", nullable: true),
                    price_update_id = table.Column<string>(type: "text", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    po_id = table.Column<long>(type: "bigint", nullable: false),
                    ship_to_code = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_bill", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "bill_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_bill_posted", x => x.id);
                });

            // quantity, amount and freight_amount are nullable. SUM(amount) skips nulls, but
            // amount + freight_amount is null when either is, so a line total needs COALESCE.
            // lot_serial_numbers is jsonb, and item_id isn't a foreign key to item.
            migrationBuilder.CreateTable(
                name: "bill_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    gl_account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    freight_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    lot_serial_numbers = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_bill_detail", x => new { x.id, x.line_num });
                });

            // The key is the row's own text id. check_id and printed_check_id0 are ordinary
            // nullable columns with no unique index, so two rows may carry the same check_id.
            // record0id, record1id, table0id and table1id are plain text and are not checked
            // against any table.
            migrationBuilder.CreateTable(
                name: "accounts_payable_check",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    check_id = table.Column<string>(type: "text", nullable: true),
                    printed_check_id0 = table.Column<string>(type: "text", nullable: true),
                    record0id = table.Column<string>(type: "text", nullable: true),
                    record1id = table.Column<string>(type: "text", nullable: true),
                    table0id = table.Column<string>(type: "text", nullable: true),
                    table1id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_accounts_payable_check", x => x.id);
                });

            // compile_vendor_search_terms reads id, name, attention, street_address, zip_code_id,
            // zip_ext, email, phone, print_code, fed_id, fica_id, salesperson, salesperson_phone,
            // fax, salesperson_fax, remark, secondary_address, salutation, last, first, middle,
            // township and county. Renaming or dropping one of them makes the next vendor write
            // fail inside the trigger. orig_net_days, credit_limit, discount_days,
            // discount_percent and new_net_days are the required numbers.
            migrationBuilder.CreateTable(
                name: "vendor",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    print_code = table.Column<string>(type: "text", nullable: true),
                    fed_id = table.Column<string>(type: "text", nullable: true),
                    fica_id = table.Column<string>(type: "text", nullable: true),
                    salesperson = table.Column<string>(type: "text", nullable: true),
                    salesperson_phone = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    salesperson_fax = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    secondary_address = table.Column<string>(type: "text", nullable: true),
                    salutation = table.Column<string>(type: "text", nullable: true),
                    last = table.Column<string>(type: "text", nullable: true),
                    first = table.Column<string>(type: "text", nullable: true),
                    middle = table.Column<string>(type: "text", nullable: true),
                    township = table.Column<string>(type: "text", nullable: true),
                    county = table.Column<string>(type: "text", nullable: true),
                    orig_net_days = table.Column<long>(type: "bigint", nullable: false),
                    ship_residential_commercial = table.Column<string>(type: "text", nullable: true),
                    delete_po = table.Column<string>(type: "text", nullable: true),
                    credit_limit = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_accounts = table.Column<string>(type: "text", nullable: true),
                    purchaser_account = table.Column<string>(type: "text", nullable: true),
                    discount_days = table.Column<int>(type: "integer", nullable: false),
                    discount_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    po_special_instructions1 = table.Column<string>(type: "text", nullable: true),
                    po_special_instructions2 = table.Column<string>(type: "text", nullable: true),
                    po_addresses = table.Column<string>(type: "text", nullable: true),
                    auto_pay = table.Column<string>(type: "text", nullable: true),
                    subcontract = table.Column<string>(type: "text", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    taxable = table.Column<string>(type: "text", nullable: true),
                    new_net_days = table.Column<int>(type: "integer", nullable: false),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    incorporated = table.Column<string>(type: "text", nullable: true),
                    price_po = table.Column<string>(type: "text", nullable: true),
                    remit_to_name_id = table.Column<string>(type: "text", nullable: true),
                    fob = table.Column<string>(type: "text", nullable: true),
                    old_id = table.Column<string>(type: "text", nullable: true),
                    order_from_vendor_id = table.Column<string>(type: "text", nullable: true),
                    list_for_prepayment = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    spare9 = table.Column<string>(type: "text", nullable: true),
                    spare10 = table.Column<string>(type: "text", nullable: true),
                    spare11 = table.Column<string>(type: "text", nullable: true),
                    spare12 = table.Column<string>(type: "text", nullable: true),
                    spare13 = table.Column<string>(type: "text", nullable: true),
                    spare14 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_vendor", x => x.id);
                });

            // taxable_and_weight, quote_pricing and job_class_id_and_serial_numbers are jsonb,
            // each holding several values in one document. The prices and quantities are nullable
            // numerics with no check between them, so the database doesn't derive amount: a line
            // with sell_quantity 3 at sell_price 2.50 may be stored with any amount, and whoever
            // writes the line keeps the three consistent.
            migrationBuilder.CreateTable(
                name: "invoice_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    gl_account_id = table.Column<long?>(type: "bigint", nullable: true),
                    unit = table.Column<string>(type: "text", nullable: true),
                    cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    taxable_and_weight = table.Column<string>(type: "jsonb", nullable: true),
                    quote_pricing = table.Column<string>(type: "jsonb", nullable: true),
                    job_class_id_and_serial_numbers = table.Column<string>(type: "jsonb", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    list_price = table.Column<decimal?>(type: "numeric", nullable: true),
                    sell_price = table.Column<decimal?>(type: "numeric", nullable: true),
                    sell_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    ordered_quantity = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_invoice_detail", x => new { x.id, x.line_num });
                });

            // Same columns as invoice, but orig_order_id is a nullable bigint here and required on
            // invoice. Copying a work order into an invoice therefore needs a value for it when
            // this one is null. forms is jsonb, and the dates are date-only.
            migrationBuilder.CreateTable(
                name: "work_order",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    ship_to_name_id = table.Column<string>(type: "text", nullable: true),
                    slip_number = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    customer_po_number = table.Column<string>(type: "text", nullable: true),
                    orig_order_id = table.Column<long?>(type: "bigint", nullable: true),
                    order_date = table.Column<DateTime?>(type: "date", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    total_invoice = table.Column<decimal>(type: "numeric", nullable: false),
                    total_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    back_order_amount_held = table.Column<decimal?>(type: "numeric", nullable: true),
                    due_date = table.Column<DateTime?>(type: "date", nullable: true),
                    discount_date = table.Column<DateTime?>(type: "date", nullable: true),
                    discount_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    delivery_date = table.Column<DateTime?>(type: "date", nullable: true),
                    date_back_ordered = table.Column<DateTime?>(type: "date", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    @operator = table.Column<string>(type: "text", nullable: true),
                    forms = table.Column<string>(type: "jsonb", nullable: true),
                    bill_code = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order", x => x.id);
                });

            // Mirrors invoice_detail column for column, including the three jsonb columns and the
            // (id, line_num) key. The two are separate definitions, so a change to one is not
            // carried to the other.
            migrationBuilder.CreateTable(
                name: "work_order_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    gl_account_id = table.Column<long?>(type: "bigint", nullable: true),
                    unit = table.Column<string>(type: "text", nullable: true),
                    cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    taxable_and_weight = table.Column<string>(type: "jsonb", nullable: true),
                    quote_pricing = table.Column<string>(type: "jsonb", nullable: true),
                    job_class_id_and_serial_numbers = table.Column<string>(type: "jsonb", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    list_price = table.Column<decimal?>(type: "numeric", nullable: true),
                    sell_price = table.Column<decimal?>(type: "numeric", nullable: true),
                    sell_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    ordered_quantity = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_detail", x => new { x.id, x.line_num });
                });

            // dividend and w2amount are nullable numerics under a text key. The id is not a
            // foreign key to vendor or employee.
            migrationBuilder.CreateTable(
                name: "form1099",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    dividend = table.Column<decimal?>(type: "numeric", nullable: true),
                    w2amount = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_form1099", x => x.id);
                });

            // The key is (ledger, id, ledger_type), so an id can repeat across ledgers and types:
            // id 5 may appear for ledger 1 type 'A' and again for ledger 2 type 'A'. ledger_type
            // is required because key columns can't be null. is_internal is the only column in
            // this migration with a database default, so a plain SQL insert that leaves it out
            // gets false. bank_statement_id is a nullable bigint with the type of
            // bank_statements.id but no foreign key.
            migrationBuilder.CreateTable(
                name: "ledger_bank_transactions",
                columns: table => new
                {
                    ledger = table.Column<int>(type: "integer", nullable: false),
                    id = table.Column<long>(type: "bigint", nullable: false),
                    ledger_type = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    gl_account_id = table.Column<long?>(type: "bigint", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    employee_id = table.Column<string>(type: "text", nullable: true),
                    paycheck_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    bank_statement_id = table.Column<long?>(type: "bigint", nullable: true),
                    is_internal = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false)
                },
                constraints: table =>
                {
                    // The key's index is ordered ledger, id, ledger_type, so it serves WHERE
                    // ledger = 1 and WHERE ledger = 1 AND id = 5, but not a search by id alone.
                    table.PrimaryKey("pk_ledger_bank_transactions", x => new { x.ledger, x.id, x.ledger_type });
                });

            // check_amount is required. date is date-only, while period_ending_date is a timestamp
            // without time zone. employee_id is plain text, not a foreign key to employee.
            migrationBuilder.CreateTable(
                name: "paycheck",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    check_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    employee_id = table.Column<string>(type: "text", nullable: true),
                    period_ending_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    type1 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_paycheck", x => x.id);
                });

            // start_balance, end_balance, debits and credits are all nullable and no check ties
            // them, so the database doesn't confirm that a statement balances. gl_account_id is
            // nullable and not a foreign key to gl_account.
            migrationBuilder.CreateTable(
                name: "bank_statements",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    gl_account_id = table.Column<long?>(type: "bigint", nullable: true),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    start_balance = table.Column<decimal?>(type: "numeric", nullable: true),
                    end_balance = table.Column<decimal?>(type: "numeric", nullable: true),
                    debits = table.Column<decimal?>(type: "numeric", nullable: true),
                    credits = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_bank_statements", x => x.id);
                });

            // Parent of shipments, created before it because fk_shipments_loads_load_id names
            // pk_loads. number is a required bigint with no sequence. driver_id and truck_id are
            // text that isn't checked against drivers or vehicle.
            migrationBuilder.CreateTable(
                name: "loads",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    number = table.Column<long>(type: "bigint", nullable: false),
                    driver_id = table.Column<string>(type: "text", nullable: true),
                    truck_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_loads", x => x.id);
                });

            // date, added and updated are required timestamps. load_id is nullable, so a shipment
            // may exist without a load. This is the middle link of loads, shipments and
            // shipment_logs, so it is created after loads and before shipment_logs.
            migrationBuilder.CreateTable(
                name: "shipments",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    load_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    delivery_address_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_shipments", x => x.id);
                    // Restrict: a load can't be deleted while any shipment names it. Down drops
                    // shipment_logs, then shipments, then loads, so each table goes only after the
                    // tables pointing at it are gone.
                    table.ForeignKey(
                        name: "fk_shipments_loads_load_id",
                        column: x => x.load_id,
                        principalTable: "loads",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each log row names its shipment through the key below. status is free text with no
            // check, and date is required.
            migrationBuilder.CreateTable(
                name: "shipment_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    shipment_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    status = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_shipment_logs", x => x.id);
                    // Restrict again: a shipment with log rows can't be deleted until they are
                    // removed. Log rows with a null shipment_id are not checked.
                    table.ForeignKey(
                        name: "fk_shipment_logs_shipments_shipment_id",
                        column: x => x.shipment_id,
                        principalTable: "shipments",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // gross_weight, tare_weight and net_weight are required bigints with no check tying
            // them, so the database doesn't compute net: a ticket with gross 52000 and tare 18000
            // holds 34000 only if the writer stores it. Each weighing keeps its date as a
            // timestamp and its time as separate text, in the pairs gross_date/gross_time,
            // tare_date/tare_time and test_date/test_time. The test measures are required
            // numerics, and signature_id is a required bigint.
            migrationBuilder.CreateTable(
                name: "scale_ticket",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    vehicle_license = table.Column<string>(type: "text", nullable: true),
                    trailer_license = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    weigh_master = table.Column<string>(type: "text", nullable: true),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    address = table.Column<string>(type: "text", nullable: true),
                    city_state_zip = table.Column<string>(type: "text", nullable: true),
                    clean_truck_certifier = table.Column<string>(type: "text", nullable: true),
                    gross_weight = table.Column<long>(type: "bigint", nullable: false),
                    gross_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    gross_time = table.Column<string>(type: "text", nullable: true),
                    tare_weight = table.Column<long>(type: "bigint", nullable: false),
                    tare_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    tare_time = table.Column<string>(type: "text", nullable: true),
                    net_weight = table.Column<long>(type: "bigint", nullable: false),
                    driver_on_off = table.Column<string>(type: "text", nullable: true),
                    transaction_type = table.Column<string>(type: "text", nullable: true),
                    bin_id = table.Column<string>(type: "text", nullable: true),
                    vehicle_description = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    sell_price = table.Column<decimal>(type: "numeric", nullable: false),
                    signature_id = table.Column<long>(type: "bigint", nullable: false),
                    test_item = table.Column<string>(type: "text", nullable: true),
                    test_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    test_time = table.Column<string>(type: "text", nullable: true),
                    moisture = table.Column<decimal>(type: "numeric", nullable: false),
                    test_weight = table.Column<decimal>(type: "numeric", nullable: false),
                    temperature = table.Column<decimal>(type: "numeric", nullable: false),
                    foreign_matter = table.Column<decimal>(type: "numeric", nullable: false),
                    spare34 = table.Column<decimal>(type: "numeric", nullable: false),
                    driver_name = table.Column<string>(type: "text", nullable: true),
                    trucking_company_name = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_scale_ticket", x => x.id);
                    // item_id is checked against item whenever it is not null. Restrict blocks
                    // deleting an item that any ticket names, which is why Down drops scale_ticket
                    // long before item.
                    table.ForeignKey(
                        name: "fk_scale_ticket_item_item_id",
                        column: x => x.item_id,
                        principalTable: "item",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // PostgreSQL doesn't index a referencing column on its own. This index lets a lookup
            // of an item's tickets, and the check PostgreSQL runs when an item is deleted, use the
            // index instead of scanning scale_ticket. It disappears with the table when Down drops
            // scale_ticket.
            migrationBuilder.CreateIndex(
                name: "ix_scale_ticket_item_id",
                table: "scale_ticket",
                column: "item_id");

            // Keyed by (id, line_num) with a text id, unlike the bigint ids of the sales detail
            // tables. work_class is its only data column.
            migrationBuilder.CreateTable(
                name: "time_card_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    work_class = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_time_card_detail", x => new { x.id, x.line_num });
                });

            // Jobs have text ids. Every numeric, bigint and integer column is NOT NULL with no
            // default, from change_orders and the amount_to_bill and labor_billing_rate sets to
            // the three gl account ids and the page and copy counts, so an insert supplies each
            // one. All dates are nullable timestamps without time zone. Text fields such as
            // fixed_oty and scale_wage compare as strings.
            migrationBuilder.CreateTable(
                name: "job",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    work_class = table.Column<string>(type: "text", nullable: true),
                    change_orders = table.Column<long>(type: "bigint", nullable: false),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    name_cont = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    job_phone = table.Column<string>(type: "text", nullable: true),
                    contact_person = table.Column<string>(type: "text", nullable: true),
                    customer_po = table.Column<string>(type: "text", nullable: true),
                    customer_terms = table.Column<string>(type: "text", nullable: true),
                    customer_type_id = table.Column<string>(type: "text", nullable: true),
                    department_id = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    group_id = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    tax_code = table.Column<string>(type: "text", nullable: true),
                    advertiser = table.Column<string>(type: "text", nullable: true),
                    building = table.Column<string>(type: "text", nullable: true),
                    call_answered_by = table.Column<string>(type: "text", nullable: true),
                    foreman = table.Column<string>(type: "text", nullable: true),
                    inspection_description = table.Column<string>(type: "text", nullable: true),
                    quote_number = table.Column<string>(type: "text", nullable: true),
                    trim_size = table.Column<string>(type: "text", nullable: true),
                    labor_bill_code = table.Column<string>(type: "text", nullable: true),
                    bill_code_detail_combine_sub_jobclass = table.Column<string>(type: "text", nullable: true),
                    oh_code1 = table.Column<string>(type: "text", nullable: true),
                    oh_code2 = table.Column<string>(type: "text", nullable: true),
                    oh_code3 = table.Column<string>(type: "text", nullable: true),
                    oh_code4 = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    scale_wage = table.Column<string>(type: "text", nullable: true),
                    bill_description1 = table.Column<string>(type: "text", nullable: true),
                    bill_description2 = table.Column<string>(type: "text", nullable: true),
                    bill_description3 = table.Column<string>(type: "text", nullable: true),
                    bill_description4 = table.Column<string>(type: "text", nullable: true),
                    job_description1 = table.Column<string>(type: "text", nullable: true),
                    job_description2 = table.Column<string>(type: "text", nullable: true),
                    job_description3 = table.Column<string>(type: "text", nullable: true),
                    job_description4 = table.Column<string>(type: "text", nullable: true),
                    job_description5 = table.Column<string>(type: "text", nullable: true),
                    last_bill_ref_billed = table.Column<string>(type: "text", nullable: true),
                    last_mat_ref_billed = table.Column<string>(type: "text", nullable: true),
                    last_time_ref_billed = table.Column<string>(type: "text", nullable: true),
                    award_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    quote_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    date_started = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    date_completed1 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    date_completed2 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    date_completed3 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    date_completed4 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    end_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    inspection_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    last_date_billed = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    job_dates1 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    job_dates2 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    job_dates3 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    job_dates4 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    job_dates5 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    job_dates6 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    job_dates7 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    job_dates8 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    amount_change_orders = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_to_bill1 = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_to_bill2 = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_to_bill3 = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_to_bill4 = table.Column<decimal>(type: "numeric", nullable: false),
                    contracted_price = table.Column<decimal>(type: "numeric", nullable: false),
                    commission_dollars = table.Column<decimal>(type: "numeric", nullable: false),
                    commission_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    cost_from_scheduling = table.Column<decimal>(type: "numeric", nullable: false),
                    estimated_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    fixed_overhead = table.Column<decimal>(type: "numeric", nullable: false),
                    material_discount_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    retainer_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    subcontract_disc = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_billing_rate1 = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_billing_rate2 = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_billing_rate3 = table.Column<decimal>(type: "numeric", nullable: false),
                    book_pages = table.Column<int>(type: "integer", nullable: false),
                    manuscript_pages = table.Column<int>(type: "integer", nullable: false),
                    number_of_colors = table.Column<int>(type: "integer", nullable: false),
                    number_of_copies = table.Column<int>(type: "integer", nullable: false),
                    labor_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    material_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    sub_contract_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    fixed_oty = table.Column<string>(type: "text", nullable: true),
                    ship_residential_commercial = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_job", x => x.id);
                });

            // row_version is a nullable bytea with no default or trigger in this migration, so the
            // database never fills it and it changes only when the writer sets it. work_order_id
            // is a required bigint with the type of work_order.id but no foreign key. start_date
            // and end_date are required, with no check that the end follows the start.
            migrationBuilder.CreateTable(
                name: "work_order_dates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", nullable: true),
                    work_order_id = table.Column<long>(type: "bigint", nullable: false),
                    work_order_detail_id = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    weight = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_dates", x => x.id);
                });

            // Same shape as work_order_dates, with invoice_id in place of work_order_id. The two
            // tables share no key or constraint.
            migrationBuilder.CreateTable(
                name: "invoice_dates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", nullable: true),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    invoice_detail_id = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    weight = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_invoice_dates", x => x.id);
                });

            // gl_adder is required, while the three gl account ids are nullable here, unlike the
            // required account ids in system_setup. spare0 is a nullable numeric and spare1
            // nullable text. dealer_customer_id is not a foreign key to customer.
            migrationBuilder.CreateTable(
                name: "customer_type",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    privilege_codes = table.Column<string>(type: "text", nullable: true),
                    gl_adder = table.Column<long>(type: "bigint", nullable: false),
                    default_sale_gl_account_id = table.Column<long?>(type: "bigint", nullable: true),
                    spare0 = table.Column<decimal?>(type: "numeric", nullable: true),
                    default_terms = table.Column<string>(type: "text", nullable: true),
                    ar_discount_gl_account_id = table.Column<long?>(type: "bigint", nullable: true),
                    hold_back_order_amount = table.Column<string>(type: "text", nullable: true),
                    ar_prepayment_gl_account_id = table.Column<long?>(type: "bigint", nullable: true),
                    special_discount_level = table.Column<string>(type: "text", nullable: true),
                    dealer_customer_id = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_customer_type", x => x.id);
                });

            // Holds only a bigint key with the type of invoice.id and no foreign key.
            // work_order_posted, next, does the same for work orders.
            migrationBuilder.CreateTable(
                name: "invoice_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_invoice_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "work_order_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_posted", x => x.id);
                });

            // Ties an invoice, by bigint invoice_id, to a shipment, by text shipment_id, under a
            // text key of its own. Neither link is a foreign key, so deleting a shipment or an
            // invoice leaves these rows in place.
            migrationBuilder.CreateTable(
                name: "invoice_shipments",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    shipment_id = table.Column<string>(type: "text", nullable: true),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_invoice_shipments", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "work_order_shipments",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    work_order_id = table.Column<long>(type: "bigint", nullable: false),
                    shipment_id = table.Column<string>(type: "text", nullable: true),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_shipments", x => x.id);
                });

            // compile_zip_code_search_terms reads id, city, state, country and county;
            // geographical_area, group_end, spare7 and tax_status don't reach the search terms.
            // Customer, vendor, employee and name rows copy a zip code's terms when they are
            // written, so an edit to a zip code shows in their terms only after their own next
            // write.
            migrationBuilder.CreateTable(
                name: "zip_code",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    city = table.Column<string>(type: "text", nullable: true),
                    state = table.Column<string>(type: "text", nullable: true),
                    country = table.Column<string>(type: "text", nullable: true),
                    county = table.Column<string>(type: "text", nullable: true),
                    geographical_area = table.Column<string>(type: "text", nullable: true),
                    group_end = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_zip_code", x => x.id);
                });

            // name is also a built-in PostgreSQL type in pg_catalog, which the search path checks
            // first. That is why compile_name_search_terms declares its parameter as public.name:
            // unqualified, it would get the built-in type, which has no id or full_name. The name
            // trigger reads id, full_name, attention, street_address, zip_code_id, zip_ext, email,
            // phone, print_code, title, greeting_name, comment, fax, contact_person, fed_id and
            // secondary_address.
            migrationBuilder.CreateTable(
                name: "name",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    full_name = table.Column<string>(type: "text", nullable: true),
                    ship_residential_commercial = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    print_code = table.Column<string>(type: "text", nullable: true),
                    title = table.Column<string>(type: "text", nullable: true),
                    greeting_name = table.Column<string>(type: "text", nullable: true),
                    comment = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    contact_person = table.Column<string>(type: "text", nullable: true),
                    fed_id = table.Column<string>(type: "text", nullable: true),
                    secondary_address = table.Column<string>(type: "text", nullable: true),
                    multi_code_y = table.Column<string>(type: "text", nullable: true),
                    multi_code_z = table.Column<string>(type: "text", nullable: true),
                    bill_to0customer_id = table.Column<string>(type: "text", nullable: true),
                    bill_to1customer_id = table.Column<string>(type: "text", nullable: true),
                    birth_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    death_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    father_name_id = table.Column<string>(type: "text", nullable: true),
                    mother_name_id = table.Column<string>(type: "text", nullable: true),
                    sex = table.Column<string>(type: "text", nullable: true),
                    old_id = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    spare8 = table.Column<string>(type: "text", nullable: true),
                    spare9 = table.Column<string>(type: "text", nullable: true),
                    subscription_code = table.Column<string>(type: "text", nullable: true),
                    bill_code = table.Column<string>(type: "text", nullable: true),
                    message_imprint_number = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_name", x => x.id);
                });

            // commission_code_a through commission_code_z are 26 separate nullable text columns.
            // current_job and primary_job are required bigints.
            migrationBuilder.CreateTable(
                name: "salesperson",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    extension = table.Column<string>(type: "text", nullable: true),
                    default_commission_code = table.Column<string>(type: "text", nullable: true),
                    commission_code_a = table.Column<string>(type: "text", nullable: true),
                    commission_code_b = table.Column<string>(type: "text", nullable: true),
                    commission_code_c = table.Column<string>(type: "text", nullable: true),
                    commission_code_d = table.Column<string>(type: "text", nullable: true),
                    commission_code_e = table.Column<string>(type: "text", nullable: true),
                    commission_code_f = table.Column<string>(type: "text", nullable: true),
                    commission_code_g = table.Column<string>(type: "text", nullable: true),
                    commission_code_h = table.Column<string>(type: "text", nullable: true),
                    commission_code_i = table.Column<string>(type: "text", nullable: true),
                    commission_code_j = table.Column<string>(type: "text", nullable: true),
                    commission_code_k = table.Column<string>(type: "text", nullable: true),
                    commission_code_l = table.Column<string>(type: "text", nullable: true),
                    commission_code_m = table.Column<string>(type: "text", nullable: true),
                    commission_code_n = table.Column<string>(type: "text", nullable: true),
                    commission_code_o = table.Column<string>(type: "text", nullable: true),
                    commission_code_p = table.Column<string>(type: "text", nullable: true),
                    commission_code_q = table.Column<string>(type: "text", nullable: true),
                    commission_code_r = table.Column<string>(type: "text", nullable: true),
                    commission_code_s = table.Column<string>(type: "text", nullable: true),
                    commission_code_t = table.Column<string>(type: "text", nullable: true),
                    commission_code_u = table.Column<string>(type: "text", nullable: true),
                    commission_code_v = table.Column<string>(type: "text", nullable: true),
                    commission_code_w = table.Column<string>(type: "text", nullable: true),
                    commission_code_x = table.Column<string>(type: "text", nullable: true),
                    commission_code_y = table.Column<string>(type: "text", nullable: true),
                    commission_code_z = table.Column<string>(type: "text", nullable: true),
                    current_job = table.Column<long>(type: "bigint", nullable: false),
                    primary_job = table.Column<long>(type: "bigint", nullable: false),
                    user_number = table.Column<string>(type: "text", nullable: true),
                    custom = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_salesperson", x => x.id);
                });

            // The key is (id, module, namespace, key), so one id can hold one value for each
            // module, namespace and key, and module, namespace and key are required because key
            // columns can't be null. @namespace is only C#'s escape for the keyword. value is
            // jsonb, so a string setting is stored as a JSON string with its quotes, "abc" rather
            // than abc, and SQL null differs from the JSON literal null.
            migrationBuilder.CreateTable(
                name: "configurations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    module = table.Column<string>(type: "text", nullable: false),
                    @namespace = table.Column<string>(type: "text", nullable: false),
                    key = table.Column<string>(type: "text", nullable: false),
                    value = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_configurations", x => new { x.id, x.module, x.@namespace, x.key });
                });

            // cost_amount and sell_price are the only required columns besides id. The fieldN
            // columns are nullable text, so any amount kept in them compares as a string and needs
            // a cast for arithmetic.
            migrationBuilder.CreateTable(
                name: "serial_number",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    location = table.Column<string>(type: "text", nullable: true),
                    field2 = table.Column<string>(type: "text", nullable: true),
                    field3 = table.Column<string>(type: "text", nullable: true),
                    field4 = table.Column<string>(type: "text", nullable: true),
                    cost_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_price = table.Column<decimal>(type: "numeric", nullable: false),
                    field7 = table.Column<string>(type: "text", nullable: true),
                    field8 = table.Column<string>(type: "text", nullable: true),
                    field9 = table.Column<string>(type: "text", nullable: true),
                    field10 = table.Column<string>(type: "text", nullable: true),
                    field11 = table.Column<string>(type: "text", nullable: true),
                    field12 = table.Column<string>(type: "text", nullable: true),
                    field13 = table.Column<string>(type: "text", nullable: true),
                    field14 = table.Column<string>(type: "text", nullable: true),
                    field15 = table.Column<string>(type: "text", nullable: true),
                    field16 = table.Column<string>(type: "text", nullable: true),
                    field17 = table.Column<string>(type: "text", nullable: true),
                    field18 = table.Column<string>(type: "text", nullable: true),
                    field19 = table.Column<string>(type: "text", nullable: true),
                    field20 = table.Column<string>(type: "text", nullable: true),
                    field21 = table.Column<string>(type: "text", nullable: true),
                    field22 = table.Column<string>(type: "text", nullable: true),
                    field23 = table.Column<string>(type: "text", nullable: true),
                    field24 = table.Column<string>(type: "text", nullable: true),
                    field25 = table.Column<string>(type: "text", nullable: true),
                    field26 = table.Column<string>(type: "text", nullable: true),
                    field27 = table.Column<string>(type: "text", nullable: true),
                    field28 = table.Column<string>(type: "text", nullable: true),
                    field29 = table.Column<string>(type: "text", nullable: true),
                    field30 = table.Column<string>(type: "text", nullable: true),
                    field31 = table.Column<string>(type: "text", nullable: true),
                    field32 = table.Column<string>(type: "text", nullable: true),
                    field33 = table.Column<string>(type: "text", nullable: true),
                    field34 = table.Column<string>(type: "text", nullable: true),
                    field35 = table.Column<string>(type: "text", nullable: true),
                    field36 = table.Column<string>(type: "text", nullable: true),
                    field37 = table.Column<string>(type: "text", nullable: true),
                    field38 = table.Column<string>(type: "text", nullable: true),
                    field39 = table.Column<string>(type: "text", nullable: true),
                    field40 = table.Column<string>(type: "text", nullable: true),
                    field41 = table.Column<string>(type: "text", nullable: true),
                    field42 = table.Column<string>(type: "text", nullable: true),
                    field43 = table.Column<string>(type: "text", nullable: true),
                    field44 = table.Column<string>(type: "text", nullable: true),
                    field45 = table.Column<string>(type: "text", nullable: true),
                    field46 = table.Column<string>(type: "text", nullable: true),
                    field47 = table.Column<string>(type: "text", nullable: true),
                    field48 = table.Column<string>(type: "text", nullable: true),
                    field49 = table.Column<string>(type: "text", nullable: true),
                    field50 = table.Column<string>(type: "text", nullable: true),
                    field51 = table.Column<string>(type: "text", nullable: true),
                    field52 = table.Column<string>(type: "text", nullable: true),
                    field53 = table.Column<string>(type: "text", nullable: true),
                    field54 = table.Column<string>(type: "text", nullable: true),
                    field55 = table.Column<string>(type: "text", nullable: true),
                    field56 = table.Column<string>(type: "text", nullable: true),
                    field57 = table.Column<string>(type: "text", nullable: true),
                    field58 = table.Column<string>(type: "text", nullable: true),
                    field59 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_serial_number", x => x.id);
                });

            // total and original_amount are text here but numeric(28,2) in ledger_detail, so
            // comparing a header with the sum of its lines needs a cast such as total::numeric,
            // which fails on non-numeric text. reversing_entry_id and reference_id are required
            // bigints. date, modified_date and adopted_date are date-only.
            migrationBuilder.CreateTable(
                name: "ledger",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    available1 = table.Column<string>(type: "text", nullable: true),
                    available2 = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime?>(type: "date", nullable: true),
                    reversing_entry_id = table.Column<long>(type: "bigint", nullable: false),
                    modified_date = table.Column<DateTime?>(type: "date", nullable: true),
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
                    adopted_date = table.Column<DateTime?>(type: "date", nullable: true),
                    system_generated = table.Column<string>(type: "text", nullable: true),
                    survey_response_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger", x => x.id);
                });

            // total, original_amount, exchange_rate, tax_amount and base_amount are NOT NULL
            // numeric(28,2), so each is rounded to two decimals on write, half away from zero:
            // 0.005 is stored as 0.01. adopted_date and original_base_amount are text here.
            // reference_account_id and gl_account_id are required bigints.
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
                    table.PrimaryKey("pk_ledger_detail", x => x.id);
                });

            // code and name are nullable text beside the text key. No table in this migration
            // declares a foreign key to department.
            migrationBuilder.CreateTable(
                name: "department",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    updated_by = table.Column<string>(type: "text", nullable: true),
                    code = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_department", x => x.id);
                });

            // vendor_name, vendor_street and vendor_city_state_zip are stored on the order itself,
            // so they stay as written when the vendor row changes. ar_invoice_id,
            // times_backordered and total_amount are required. date and order_date are timestamps
            // without time zone.
            migrationBuilder.CreateTable(
                name: "purchase_order",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    times_backordered = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    order_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    vendor_name = table.Column<string>(type: "text", nullable: true),
                    vendor_invoice_number = table.Column<string>(type: "text", nullable: true),
                    vendor_street = table.Column<string>(type: "text", nullable: true),
                    vendor_city_state_zip = table.Column<string>(type: "text", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    ar_invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    requestor = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    special_instructions1 = table.Column<string>(type: "text", nullable: true),
                    special_instructions2 = table.Column<string>(type: "text", nullable: true),
                    special_instructions3 = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_purchase_order", x => x.id);
                });

            // serial_numbers is plain text here, while several other tables keep serial data in
            // jsonb. amount and quantity_of_labels are required, and quantity may be null.
            migrationBuilder.CreateTable(
                name: "purchase_order_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    receive_flag = table.Column<string>(type: "text", nullable: true),
                    quantity_of_labels = table.Column<long>(type: "bigint", nullable: false),
                    vendor_item_id = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    serial_numbers = table.Column<string>(type: "text", nullable: true),
                    amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_purchase_order_detail", x => new { x.id, x.line_num });
                });

            // Uses a uuid key, and date and delivery_date are timestamp with time zone: PostgreSQL
            // converts a DateTimeOffset to UTC on write, so 10:00 at +02:00 is stored as 08:00 UTC
            // and the +02:00 is not kept. added and updated stay timestamp without time zone. The
            // bill_to_* and ship_to_* columns hold the addresses on the order itself. web_store_id
            // is a nullable uuid with the type of web_stores.id but no foreign key.
            migrationBuilder.CreateTable(
                name: "sales_orders",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    num = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: false),
                    web_store_id = table.Column<Guid?>(type: "uuid", nullable: true),
                    web_store_order_number = table.Column<string>(type: "text", nullable: true),
                    delivery_date = table.Column<DateTimeOffset?>(type: "timestamp with time zone", nullable: true),
                    bill_to_customer_id = table.Column<string>(type: "text", nullable: true),
                    bill_to_first_name = table.Column<string>(type: "text", nullable: true),
                    bill_to_last_name = table.Column<string>(type: "text", nullable: true),
                    bill_to_full_name = table.Column<string>(type: "text", nullable: true),
                    bill_to_company = table.Column<string>(type: "text", nullable: true),
                    bill_to_address1 = table.Column<string>(type: "text", nullable: true),
                    bill_to_address2 = table.Column<string>(type: "text", nullable: true),
                    bill_to_state = table.Column<string>(type: "text", nullable: true),
                    bill_to_city = table.Column<string>(type: "text", nullable: true),
                    bill_to_country = table.Column<string>(type: "text", nullable: true),
                    bill_to_postal_code = table.Column<string>(type: "text", nullable: true),
                    bill_to_set_as_default = table.Column<bool?>(type: "boolean", nullable: true),
                    ship_to_name_id = table.Column<string>(type: "text", nullable: true),
                    ship_to_first_name = table.Column<string>(type: "text", nullable: true),
                    ship_to_last_name = table.Column<string>(type: "text", nullable: true),
                    ship_to_full_name = table.Column<string>(type: "text", nullable: true),
                    ship_to_company = table.Column<string>(type: "text", nullable: true),
                    ship_to_address1 = table.Column<string>(type: "text", nullable: true),
                    ship_to_address2 = table.Column<string>(type: "text", nullable: true),
                    ship_to_state = table.Column<string>(type: "text", nullable: true),
                    ship_to_city = table.Column<string>(type: "text", nullable: true),
                    ship_to_country = table.Column<string>(type: "text", nullable: true),
                    ship_to_postal_code = table.Column<string>(type: "text", nullable: true),
                    ship_to_set_as_default = table.Column<bool?>(type: "boolean", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    customer_po_number = table.Column<string>(type: "text", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    is_draft = table.Column<bool>(type: "boolean", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_sales_orders", x => x.id);
                });

            // sales_order_id is a required uuid without a foreign key, so a line may name an order
            // that doesn't exist. sales_orders_view groups lines by this column, so such a line
            // never reaches any order's total.
            migrationBuilder.CreateTable(
                name: "sales_order_line_items",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    sales_order_id = table.Column<Guid>(type: "uuid", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    ordered = table.Column<decimal?>(type: "numeric", nullable: true),
                    shipped = table.Column<decimal?>(type: "numeric", nullable: true),
                    unit = table.Column<string>(type: "text", nullable: true),
                    price = table.Column<decimal?>(type: "numeric", nullable: true),
                    amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_sales_order_line_items", x => x.id);
                });

            // PostgreSQL expands li.* into a fixed column list when the view is created, so a
            // column added to sales_order_line_items afterwards doesn't show in this view until
            // the view is recreated. sales_orders_view reads this view rather than the table, so
            // this one has to exist first and is dropped second.
            migrationBuilder.Sql(@"CREATE VIEW sales_order_line_items_view AS
SELECT li.*
FROM sales_order_line_items li");

            // Adds order_total to each sales order. The inner query sums amount per
            // sales_order_id, and the LEFT JOIN keeps orders that have no lines. SUM skips null
            // amounts and COALESCE turns a missing sum into 0: lines of 10, null and 5 give 15, an
            // order with no lines gives 0, and an order whose amounts are all null also gives 0.
            // s.* is fixed at creation, as in the view above.
            migrationBuilder.Sql(@"CREATE VIEW sales_orders_view AS
SELECT s.*, COALESCE(i.order_total, 0) order_total
FROM sales_orders s
	LEFT JOIN (
		SELECT sales_order_id, SUM(amount) order_total
		FROM sales_order_line_items_view
		GROUP BY sales_order_id
	) i ON i.sales_order_id = s.id");

            // serial gives id a sequence default starting at 1, so inserts may leave id out and
            // take the next number. reports.print_channel_id holds these numbers. Dropping the
            // table in Down also drops that sequence.
            migrationBuilder.CreateTable(
                name: "print_channels",
                columns: table => new
                {
                    id = table.Column<int>(type: "serial", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_print_channels", x => x.id);
                });

            // policies is a text[]. A null array and an empty one, '{}', are different values: 'x'
            // = ANY(policies) is false for the empty array and null for a null array, and a WHERE
            // clause drops the row in both cases.
            migrationBuilder.CreateTable(
                name: "user_authorizations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    policies = table.Column<string[]>(type: "text[]", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_user_authorizations", x => x.id);
                });

            // Written only by customer_search_update: id is the customer's id and terms its
            // compiled line. The trigger's ON CONFLICT ON CONSTRAINT names
            // pk_customer_search_terms, so this key must keep exactly that name; renaming it makes
            // every customer insert and update fail. The vendor, employee, name and zip code terms
            // tables below follow the same rule with their own key names.
            migrationBuilder.CreateTable(
                name: "customer_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_customer_search_terms", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "vendor_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_vendor_search_terms", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "employee_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_employee_search_terms", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "name_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_name_search_terms", x => x.id);
                });

            // Must exist before the compile functions run, since the customer, vendor, employee
            // and name functions look up terms here by zip_code_id. A zip code with no row here
            // adds '' to their terms.
            migrationBuilder.CreateTable(
                name: "zip_code_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_zip_code_search_terms", x => x.id);
                });

            // Tables of the company records that no later migration creates, with the columns and
            // keys their models map.
            migrationBuilder.CreateTable(
                name: "address",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    line1 = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    zip_code_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // zip_code_id is plain text with no foreign key to zip_code. line1 is the only
                    // address line, and added and updated are required.
                    table.PrimaryKey("pk_address", x => x.id);
                });

            // Every numeric column is NOT NULL with no default, so inserting an assembly supplies
            // its labor, material and subcontract figures even when they are zero. The two dates
            // are nullable timestamps.
            migrationBuilder.CreateTable(
                name: "assembly",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date_first_entered = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    date_last_changed = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    entered_by = table.Column<string>(type: "text", nullable: true),
                    feeding_rate = table.Column<string>(type: "text", nullable: true),
                    labor_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_hours1 = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_hours2 = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_hours3 = table.Column<decimal>(type: "numeric", nullable: false),
                    material_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    material_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_price = table.Column<decimal>(type: "numeric", nullable: false),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    subcontract_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    weight = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_assembly", x => x.id);
                });

            // Lines of an assembly by (id, line_num), with a text id. quantity is required, and
            // item_id is not a foreign key to item.
            migrationBuilder.CreateTable(
                name: "assembly_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_assembly_detail", x => new { x.id, x.line_num });
                });

            // bank_reconciliation and the other tables here that have only a key column take
            // nothing but a unique value on insert; a repeated value fails on their pk_
            // constraint.
            migrationBuilder.CreateTable(
                name: "bank_reconciliation",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_bank_reconciliation", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "bank_reconciliation_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_bank_reconciliation_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "bill_modified",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_bill_modified", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "caller_id_cross_reference",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_caller_id_cross_reference", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "credit_card_transaction",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_credit_card_transaction", x => x.id);
                });

            // A pair table keyed by (dashboard_id, user_group_id), so each dashboard and group
            // pair is stored once. Neither column is a foreign key to dashboards or user_groups.
            migrationBuilder.CreateTable(
                name: "dashboard_user_groups",
                columns: table => new
                {
                    dashboard_id = table.Column<string>(type: "text", nullable: false),
                    user_group_id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dashboard_user_groups", x => new { x.dashboard_id, x.user_group_id });
                });

            // users is a text[] that may be null, and group_id nullable text. Searching users
            // needs an array operator, as in WHERE 'u1' = ANY(users).
            migrationBuilder.CreateTable(
                name: "dashboards",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    group_id = table.Column<string>(type: "text", nullable: true),
                    users = table.Column<string[]>(type: "text[]", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dashboards", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "dispatcher_pin_colors",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dispatcher_pin_colors", x => x.id);
                });

            // color, icon, type and user_id are nullable text and are not foreign keys to
            // dispatcher_pin_colors or dispatcher_pin_icons.
            migrationBuilder.CreateTable(
                name: "dispatcher_pin_configurations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    color = table.Column<string>(type: "text", nullable: true),
                    icon = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    user_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dispatcher_pin_configurations", x => x.id);
                });

            // priority is a required integer with no default and no uniqueness, so two icons may
            // share a priority.
            migrationBuilder.CreateTable(
                name: "dispatcher_pin_icons",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    priority = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dispatcher_pin_icons", x => x.id);
                });

            // loads.driver_id is text like this key but is not a foreign key to it.
            migrationBuilder.CreateTable(
                name: "drivers",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_drivers", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "email_accounts",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_email_accounts", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "email_attachments",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_email_attachments", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "emails",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_emails", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "employee_additional_info",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_employee_additional_info", x => x.id);
                });

            // line_num is integer here, not bigint as in most detail tables, so it stops at
            // 2147483647. amount_of_earning_deduction is required, while the two id columns beside
            // it are nullable text.
            migrationBuilder.CreateTable(
                name: "employee_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    additional_info_id = table.Column<string>(type: "text", nullable: true),
                    amount_of_earning_deduction = table.Column<decimal>(type: "numeric", nullable: false),
                    deduction_earning_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_employee_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "employee_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_employee_posted", x => x.id);
                });

            // Every column is nullable text, including rates and limits such as fica_rate and
            // futa_limit. Arithmetic on them needs a cast such as fica_rate::numeric, which fails
            // on non-numeric text, and ordering compares strings, so '10' sorts before '9'.
            migrationBuilder.CreateTable(
                name: "employer_file",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    auto_fed_deposit_check = table.Column<string>(type: "text", nullable: true),
                    bonus_commissions = table.Column<string>(type: "text", nullable: true),
                    check_or_stub = table.Column<string>(type: "text", nullable: true),
                    deduction1 = table.Column<string>(type: "text", nullable: true),
                    deduction2 = table.Column<string>(type: "text", nullable: true),
                    deduction3 = table.Column<string>(type: "text", nullable: true),
                    deduction4 = table.Column<string>(type: "text", nullable: true),
                    deduction5 = table.Column<string>(type: "text", nullable: true),
                    deduction6 = table.Column<string>(type: "text", nullable: true),
                    deduction7 = table.Column<string>(type: "text", nullable: true),
                    direct_deposit_account_number = table.Column<string>(type: "text", nullable: true),
                    direct_deposit_bank_name = table.Column<string>(type: "text", nullable: true),
                    direct_deposit_bank_number = table.Column<string>(type: "text", nullable: true),
                    employer_fed_unemployment_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    employer_fed_unemployment_id = table.Column<string>(type: "text", nullable: true),
                    employer_fica_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    employer_fica_id = table.Column<string>(type: "text", nullable: true),
                    employer_medicare_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    employer_medicare_id = table.Column<string>(type: "text", nullable: true),
                    employer_name = table.Column<string>(type: "text", nullable: true),
                    employer_other_tax_fields_not_taxable1 = table.Column<string>(type: "text", nullable: true),
                    employer_other_tax_fields_not_taxable2 = table.Column<string>(type: "text", nullable: true),
                    employer_other_tax_id1 = table.Column<string>(type: "text", nullable: true),
                    employer_other_tax_id2 = table.Column<string>(type: "text", nullable: true),
                    employer_state_id = table.Column<string>(type: "text", nullable: true),
                    employer_state_unemployment_id = table.Column<string>(type: "text", nullable: true),
                    employer_state_unemployment_sui_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    fed = table.Column<string>(type: "text", nullable: true),
                    fed_id = table.Column<string>(type: "text", nullable: true),
                    fed_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    fica = table.Column<string>(type: "text", nullable: true),
                    fica_limit = table.Column<string>(type: "text", nullable: true),
                    fica_rate = table.Column<string>(type: "text", nullable: true),
                    fica_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    futa_limit = table.Column<string>(type: "text", nullable: true),
                    futa_rate = table.Column<string>(type: "text", nullable: true),
                    holiday = table.Column<string>(type: "text", nullable: true),
                    insurance = table.Column<string>(type: "text", nullable: true),
                    local = table.Column<string>(type: "text", nullable: true),
                    local_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    medicare = table.Column<string>(type: "text", nullable: true),
                    medicare_limit = table.Column<string>(type: "text", nullable: true),
                    medicare_rate = table.Column<string>(type: "text", nullable: true),
                    medicare_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    new_page_when_printing_dep_labor = table.Column<string>(type: "text", nullable: true),
                    other1 = table.Column<string>(type: "text", nullable: true),
                    other2 = table.Column<string>(type: "text", nullable: true),
                    other3 = table.Column<string>(type: "text", nullable: true),
                    other4 = table.Column<string>(type: "text", nullable: true),
                    other5 = table.Column<string>(type: "text", nullable: true),
                    other_employer_limit1 = table.Column<string>(type: "text", nullable: true),
                    other_employer_limit2 = table.Column<string>(type: "text", nullable: true),
                    other_employer_tax1 = table.Column<string>(type: "text", nullable: true),
                    other_employer_tax2 = table.Column<string>(type: "text", nullable: true),
                    other_state = table.Column<string>(type: "text", nullable: true),
                    other_wh_fields_not_taxable1 = table.Column<string>(type: "text", nullable: true),
                    out_of_state_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    overtime = table.Column<string>(type: "text", nullable: true),
                    privilege = table.Column<string>(type: "text", nullable: true),
                    regular_hours = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    state = table.Column<string>(type: "text", nullable: true),
                    state_unemployment = table.Column<string>(type: "text", nullable: true),
                    state_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    suta_limit = table.Column<string>(type: "text", nullable: true),
                    suta_rate = table.Column<string>(type: "text", nullable: true),
                    tips = table.Column<string>(type: "text", nullable: true),
                    vacation = table.Column<string>(type: "text", nullable: true),
                    vacation_credit_payroll_category_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_employer_file", x => x.id);
                });

            // The cost, depreciation and reduction amounts are required numerics, while buy_date
            // and sell_date are nullable timestamps.
            migrationBuilder.CreateTable(
                name: "fixed_asset",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    buy_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    cost = table.Column<decimal>(type: "numeric", nullable: false),
                    current_depreciation = table.Column<decimal>(type: "numeric", nullable: false),
                    depreciation_code = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    new_or_used = table.Column<string>(type: "text", nullable: true),
                    prior_years_depreciation = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd_depreciation = table.Column<decimal>(type: "numeric", nullable: false),
                    reduction1 = table.Column<decimal>(type: "numeric", nullable: false),
                    reduction2 = table.Column<decimal>(type: "numeric", nullable: false),
                    reduction3 = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_fixed_asset", x => x.id);
                });

            // schema and valid_tables are jsonb and are checked as JSON on write. name and notes
            // are free text, and added and updated are required.
            migrationBuilder.CreateTable(
                name: "form_templates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    schema = table.Column<string>(type: "jsonb", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    valid_tables = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_form_templates", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "holiday",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_holiday", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "integrations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_integrations", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "invoice_serial_numbers",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_invoice_serial_numbers", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "invoices_loaded",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_invoices_loaded", x => x.id);
                });

            // Lines per item by (id, line_num). alternate_item_id is text with no foreign key to
            // item.
            migrationBuilder.CreateTable(
                name: "item_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    alternate_item_id = table.Column<string>(type: "text", nullable: true),
                    spare34 = table.Column<string>(type: "text", nullable: true),
                    type0 = table.Column<string>(type: "text", nullable: true),
                    type1 = table.Column<string>(type: "text", nullable: true),
                    type2 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_item_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "item_log_images",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_item_log_images", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "item_prior_quantity_sold",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_item_prior_quantity_sold", x => x.id);
                });

            // The month columns are listed in string order, and the table gets them in that order:
            // months10prior to months19prior come before months1prior, and SELECT * returns them
            // that way. All 36 month columns and mtd_quantity are required numerics.
            migrationBuilder.CreateTable(
                name: "item_prior_quantity_sold_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    months10prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months11prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months12prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months13prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months14prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months15prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months16prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months17prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months18prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months19prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months1prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months20prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months21prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months22prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months23prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months24prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months25prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months26prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months27prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months28prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months29prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months2prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months30prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months31prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months32prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months33prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months34prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months35prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months36prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months3prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months4prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months5prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months6prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months7prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months8prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months9prior = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_quantity = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_item_prior_quantity_sold_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "job_class",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_job_class", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "job_cost",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_job_cost", x => x.id);
                });

            // Every amount here is a nullable numeric, grouped in est_, jtd_, mtd_ and
            // prior_month_ sets. Adding across a set needs COALESCE, because a single null makes a
            // + b null.
            migrationBuilder.CreateTable(
                name: "job_cost_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    est_direct_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    est_direct_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    est_labor_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    est_labor_hours1 = table.Column<decimal?>(type: "numeric", nullable: true),
                    est_labor_hours2 = table.Column<decimal?>(type: "numeric", nullable: true),
                    est_labor_hours3 = table.Column<decimal?>(type: "numeric", nullable: true),
                    est_material_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    est_material_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    est_sub_contract = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_amount_billed = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_hours1 = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_hours2 = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_hours3 = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_labor_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_material_and_rental_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_material_and_rental_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_special_order_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_special_order_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    jtd_subcontract_or_machine = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_amount_billed = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_hours1 = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_hours2 = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_hours3 = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_labor_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_material_and_rental_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_material_and_rental_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_special_order_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_special_order_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_subcontract_or_machine = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_amount_billed = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_hours1 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_hours2 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_hours3 = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_labor_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_material_and_rental_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_material_and_rental_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_special_order_amount = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_special_order_quantity = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_month_subcontract_or_machine = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_job_cost_posted", x => x.id);
                });

            // delivered_lbs, projected_days, remaining_tons and required_lbs are required
            // integers, and the other quantities required numerics. in_date and out_date are
            // nullable, with no check of their order.
            migrationBuilder.CreateTable(
                name: "job_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    additives = table.Column<string>(type: "text", nullable: true),
                    days_need_to_schedule = table.Column<decimal>(type: "numeric", nullable: false),
                    delivered_dollars = table.Column<decimal>(type: "numeric", nullable: false),
                    delivered_lbs = table.Column<int>(type: "integer", nullable: false),
                    in_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    job_class_id = table.Column<string>(type: "text", nullable: true),
                    labor_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    medications = table.Column<string>(type: "text", nullable: true),
                    out_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    projected_days = table.Column<int>(type: "integer", nullable: false),
                    quantity_or_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    remaining_tons = table.Column<int>(type: "integer", nullable: false),
                    required_lbs = table.Column<int>(type: "integer", nullable: false),
                    run = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_job_detail", x => new { x.id, x.line_num });
                });

            // unknown1 to unknown9 are required numerics, and the *_ptr columns nullable text.
            // date is a nullable timestamp.
            migrationBuilder.CreateTable(
                name: "job_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    ap_ptr = table.Column<string>(type: "text", nullable: true),
                    ar_ptr = table.Column<string>(type: "text", nullable: true),
                    custom1ptr = table.Column<string>(type: "text", nullable: true),
                    custom2ptr = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    estimate_ptr1 = table.Column<string>(type: "text", nullable: true),
                    estimate_ptr2 = table.Column<string>(type: "text", nullable: true),
                    finish_job_ptr = table.Column<string>(type: "text", nullable: true),
                    material_sheet_ptr = table.Column<string>(type: "text", nullable: true),
                    open_material_sheet_ptr = table.Column<string>(type: "text", nullable: true),
                    po_ptr = table.Column<string>(type: "text", nullable: true),
                    telephone_log_ptr = table.Column<string>(type: "text", nullable: true),
                    time_card_ptr = table.Column<string>(type: "text", nullable: true),
                    unknown1 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown2 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown3 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown4 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown5 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown6 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown7 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown8 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown9 = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_job_posted", x => x.id);
                });

            // rate1 to rate3 are required numerics under a text key. job holds its own
            // labor_billing_rate1 to labor_billing_rate3 columns rather than a reference to this
            // table.
            migrationBuilder.CreateTable(
                name: "labor_billing_rate",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    rate1 = table.Column<decimal>(type: "numeric", nullable: false),
                    rate2 = table.Column<decimal>(type: "numeric", nullable: false),
                    rate3 = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_labor_billing_rate", x => x.id);
                });

            // The seven ledger_*_transaction_posted tables hold only a bigint key, with the type
            // of the ledger header ids above but no foreign key.
            migrationBuilder.CreateTable(
                name: "ledger_a_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_a_transaction_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_b_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_b_transaction_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_c_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_c_transaction_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_d_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_d_transaction_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_e_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_e_transaction_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_f_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_f_transaction_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_g_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_g_transaction_posted", x => x.id);
                });

            // ledger_transaction and its closeout index, detail and posted tables have only a text
            // key.
            migrationBuilder.CreateTable(
                name: "ledger_transaction",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_transaction", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_transaction_closeout_index",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_transaction_closeout_index", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_transaction_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_transaction_detail", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "ledger_transaction_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_transaction_posted", x => x.id);
                });

            // load_id is plain text with no foreign key, unlike shipment_logs, whose shipment_id
            // is checked. date, added and updated are required.
            migrationBuilder.CreateTable(
                name: "load_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    load_id = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_load_logs", x => x.id);
                });

            // coordinates maps NetTopologySuite's Point to the postgis geometry type, declared
            // with no subtype or SRID, so the column accepts any geometry in any SRID, and postgis
            // functions given two geometries of different SRIDs raise an error. postal_code_id is
            // a required integer with the type of postal_codes.id but no foreign key. customer_id,
            // employee_id, name_id and vendor_id are nullable text and are not checked.
            // verifications is jsonb.
            migrationBuilder.CreateTable(
                name: "locations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    complete_address = table.Column<string>(type: "text", nullable: true),
                    coordinates = table.Column<Point>(type: "geometry", nullable: true),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    employee_id = table.Column<string>(type: "text", nullable: true),
                    house_number = table.Column<string>(type: "text", nullable: true),
                    name_id = table.Column<string>(type: "text", nullable: true),
                    postal_code_id = table.Column<int>(type: "integer", nullable: false),
                    street = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    verifications = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_locations", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "manifest",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_manifest", x => x.id);
                });

            // ar_invoice is a required bigint and the two totals required numerics. job_id and
            // default_job_class_id are text that isn't checked.
            migrationBuilder.CreateTable(
                name: "material",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    ar_invoice = table.Column<long>(type: "bigint", nullable: false),
                    bill_or_contract = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    default_job_class_id = table.Column<string>(type: "text", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    job_subcode = table.Column<string>(type: "text", nullable: true),
                    slip = table.Column<string>(type: "text", nullable: true),
                    total_cost_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    total_sell_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_material", x => x.id);
                });

            // gl_account_id is a required bigint here, and amount, amount1, price, quantity and
            // sell are required numerics with no check relating them.
            migrationBuilder.CreateTable(
                name: "material_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    amount1 = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    job_class_id = table.Column<string>(type: "text", nullable: true),
                    price = table.Column<decimal>(type: "numeric", nullable: false),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    sell = table.Column<decimal>(type: "numeric", nullable: false),
                    serial_numbers = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    tax = table.Column<string>(type: "text", nullable: true),
                    unit = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_material_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "message_log",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_message_log", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "name_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_name_posted", x => x.id);
                });

            // line_num is integer, not bigint. amount, hours_units_wage and rate are required, and
            // nothing in the schema makes amount equal hours_units_wage times rate.
            migrationBuilder.CreateTable(
                name: "paycheck_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    hours_units_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    payroll_category_id = table.Column<string>(type: "text", nullable: true),
                    rate = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_paycheck_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "paycheck_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_paycheck_posted", x => x.id);
                });

            // gl_account_id and the three numeric rates are required. estimated_cost_per_unit and
            // calculation_routine_number are text, so they compare as strings.
            migrationBuilder.CreateTable(
                name: "payroll_category",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    calculation_routine_number = table.Column<string>(type: "text", nullable: true),
                    check_stub_description = table.Column<string>(type: "text", nullable: true),
                    dependent_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    estimated_cost_per_unit = table.Column<string>(type: "text", nullable: true),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    labor_burden_per_hour = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_burden_percent_of_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_type = table.Column<string>(type: "text", nullable: true),
                    post_location_for_amount = table.Column<string>(type: "text", nullable: true),
                    post_location_for_deduct_hours_unit_wage = table.Column<string>(type: "text", nullable: true),
                    post_location_for_hours_unit_wage = table.Column<string>(type: "text", nullable: true),
                    post_locationfor_date_and_amount = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    state_tax_credit = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_payroll_category", x => x.id);
                });

            // Rows by (id, line_num) with an integer line_num. over_amount, rate_percent and
            // tax_amount are required numerics.
            migrationBuilder.CreateTable(
                name: "payroll_category_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    over_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    rate_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    tax_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_payroll_category_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "payroll_category_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_payroll_category_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "phone_log",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_phone_log", x => x.id);
                });

            // IdentityByDefaultColumn makes id GENERATED BY DEFAULT AS IDENTITY. An insert without
            // id takes the next number, starting at 1, and one with an explicit id is accepted,
            // but the generator doesn't skip that value, so an explicit 5 collides later when the
            // sequence reaches 5. locations.postal_code_id carries these numbers. Dropping the
            // table in Down removes the sequence too, so ids restart at 1 after a rerun of Up.
            migrationBuilder.CreateTable(
                name: "postal_codes",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    area = table.Column<string>(type: "text", nullable: true),
                    city = table.Column<string>(type: "text", nullable: true),
                    code = table.Column<string>(type: "text", nullable: true),
                    country = table.Column<string>(type: "text", nullable: true),
                    state = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    verifications = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_postal_codes", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "print_index",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_print_index", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "purchase_order_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_purchase_order_posted", x => x.id);
                });

            // custom1 is a required numeric, while custom2 to custom4 are text. start_date and
            // end_date are nullable, with no check of their order.
            migrationBuilder.CreateTable(
                name: "quoted_price",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    custom1 = table.Column<decimal>(type: "numeric", nullable: false),
                    custom2 = table.Column<string>(type: "text", nullable: true),
                    custom3 = table.Column<string>(type: "text", nullable: true),
                    custom4 = table.Column<string>(type: "text", nullable: true),
                    customer_preferred_unit = table.Column<string>(type: "text", nullable: true),
                    discount = table.Column<string>(type: "text", nullable: true),
                    discount_level = table.Column<string>(type: "text", nullable: true),
                    discount_outside_date_range = table.Column<string>(type: "text", nullable: true),
                    end_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    note = table.Column<string>(type: "text", nullable: true),
                    quoted_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    start_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    taxable = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_quoted_price", x => x.id);
                });

            // All amounts are required numerics, spare0 to spare2 included. invoice_ptr and
            // order_ptr are text.
            migrationBuilder.CreateTable(
                name: "quoted_price_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    invoice_ptr = table.Column<string>(type: "text", nullable: true),
                    mtd_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_quantity_sold = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_sales = table.Column<decimal>(type: "numeric", nullable: false),
                    order_ptr = table.Column<string>(type: "text", nullable: true),
                    prior_m_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_quantity_sold = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_rm_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_rm_sales = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_yd_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_yd_sales = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ym_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd_quantity_sold = table.Column<decimal>(type: "numeric", nullable: false),
                    spare0 = table.Column<decimal>(type: "numeric", nullable: false),
                    spare1 = table.Column<decimal>(type: "numeric", nullable: false),
                    spare2 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_sold = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_quoted_price_posted", x => x.id);
                });

            // html_layout is unbounded text. No table here holds a foreign key to this one, so a
            // contract can be deleted while rentals.contract_id still names it.
            migrationBuilder.CreateTable(
                name: "rental_contracts",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    html_layout = table.Column<string>(type: "text", nullable: true),
                    bill_code = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_contracts", x => x.id);
                });

            // rental_id is plain text here, with no foreign key, unlike the four rental children
            // created near the top. start_date and end_date are required.
            migrationBuilder.CreateTable(
                name: "rental_dates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    type = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_dates", x => x.id);
                });

            // A text key plus name and notes. rental_details.group_id and item_group are not
            // foreign keys to this table.
            migrationBuilder.CreateTable(
                name: "rental_groups",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_groups", x => x.id);
                });

            // rental_id, rental_detail_id and shipment_id are nullable text with no foreign keys,
            // so these links are not checked.
            migrationBuilder.CreateTable(
                name: "rental_shipments",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    rental_detail_id = table.Column<string>(type: "text", nullable: true),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    shipment_id = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_shipments", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "rental_type_templates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_type_templates", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "repair_order_details",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_repair_order_details", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "repair_order_states",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_repair_order_states", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "repair_orders",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_repair_orders", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "report_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_report_logs", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "report_snapshots",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_report_snapshots", x => x.id);
                });

            // activity_grid_a to activity_grid_t are twenty nullable text columns under a text
            // key.
            migrationBuilder.CreateTable(
                name: "revision_cross_reference",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    activity_grid_a = table.Column<string>(type: "text", nullable: true),
                    activity_grid_b = table.Column<string>(type: "text", nullable: true),
                    activity_grid_c = table.Column<string>(type: "text", nullable: true),
                    activity_grid_d = table.Column<string>(type: "text", nullable: true),
                    activity_grid_e = table.Column<string>(type: "text", nullable: true),
                    activity_grid_f = table.Column<string>(type: "text", nullable: true),
                    activity_grid_g = table.Column<string>(type: "text", nullable: true),
                    activity_grid_h = table.Column<string>(type: "text", nullable: true),
                    activity_grid_i = table.Column<string>(type: "text", nullable: true),
                    activity_grid_j = table.Column<string>(type: "text", nullable: true),
                    activity_grid_k = table.Column<string>(type: "text", nullable: true),
                    activity_grid_l = table.Column<string>(type: "text", nullable: true),
                    activity_grid_m = table.Column<string>(type: "text", nullable: true),
                    activity_grid_n = table.Column<string>(type: "text", nullable: true),
                    activity_grid_o = table.Column<string>(type: "text", nullable: true),
                    activity_grid_p = table.Column<string>(type: "text", nullable: true),
                    activity_grid_q = table.Column<string>(type: "text", nullable: true),
                    activity_grid_r = table.Column<string>(type: "text", nullable: true),
                    activity_grid_s = table.Column<string>(type: "text", nullable: true),
                    activity_grid_t = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_revision_cross_reference", x => x.id);
                });

            // The amounts, field7 to field9 included, are nullable numerics, and the *_ptrs
            // columns text. The row shares salesperson's text id form, without a foreign key.
            migrationBuilder.CreateTable(
                name: "salesperson_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    close_phone_log_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    field7 = table.Column<decimal?>(type: "numeric", nullable: true),
                    field8 = table.Column<decimal?>(type: "numeric", nullable: true),
                    field9 = table.Column<decimal?>(type: "numeric", nullable: true),
                    invoice_ptrs = table.Column<string>(type: "text", nullable: true),
                    mtd_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    mtd_sales = table.Column<decimal?>(type: "numeric", nullable: true),
                    open_phone_log_ptrs = table.Column<string>(type: "text", nullable: true),
                    order_ptrs = table.Column<string>(type: "text", nullable: true),
                    prior_mon_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_mon_sales = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_ytd_cost = table.Column<decimal?>(type: "numeric", nullable: true),
                    prior_ytd_sales = table.Column<decimal?>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_salesperson_posted", x => x.id);
                });

            // Every amount is required, and gl_account_id is a required bigint. The *_ptr columns
            // are nullable text, and date and sale_date nullable timestamps.
            migrationBuilder.CreateTable(
                name: "serial_number_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    ap_pay_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    ar_pay_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    bill_ptr = table.Column<string>(type: "text", nullable: true),
                    buy_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    custom23 = table.Column<decimal>(type: "numeric", nullable: false),
                    customer_order = table.Column<decimal>(type: "numeric", nullable: false),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    freight_adjustment = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    invoice_ptr = table.Column<string>(type: "text", nullable: true),
                    material_ptr = table.Column<string>(type: "text", nullable: true),
                    order_ptr = table.Column<string>(type: "text", nullable: true),
                    po_ptr = table.Column<string>(type: "text", nullable: true),
                    prior_buy = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_sell = table.Column<decimal>(type: "numeric", nullable: false),
                    quantity_on_hand = table.Column<decimal>(type: "numeric", nullable: false),
                    rebate_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    sale_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    sell_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    service_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    service_invoice_ptr = table.Column<string>(type: "text", nullable: true),
                    setup_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    vendor_order = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_serial_number_posted", x => x.id);
                });

            // letter_rate is required, and calculation_routine and track_number are text. Its
            // lines follow in shipping_charges_detail, linked by id only.
            migrationBuilder.CreateTable(
                name: "shipping_charges",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    calculation_routine = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    letter_rate = table.Column<decimal>(type: "numeric", nullable: false),
                    track_number = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_shipping_charges", x => x.id);
                });

            // Lines by (id, line_num) with a text id. charge and weight are required numerics.
            migrationBuilder.CreateTable(
                name: "shipping_charges_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    charge = table.Column<decimal>(type: "numeric", nullable: false),
                    field7 = table.Column<string>(type: "text", nullable: true),
                    weight = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_shipping_charges_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "shipping_zone",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_shipping_zone", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "single_name_code",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_single_name_code", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "single_name_code_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_single_name_code_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "sms_configs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_sms_configs", x => x.id);
                });

            // total_count is a required numeric that the database doesn't derive from the detail
            // lines.
            migrationBuilder.CreateTable(
                name: "stock_adjustment",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    item_load_option = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    total_count = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_stock_adjustment", x => x.id);
                });

            // counted_quantity, prior_quantity and variance are required numerics with no check
            // between them, so a line counted at 12 with a prior of 10 holds a variance of 2 only
            // if the writer stores it.
            migrationBuilder.CreateTable(
                name: "stock_adjustment_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    counted_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    field9 = table.Column<string>(type: "text", nullable: true),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    prior_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    variance = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_stock_adjustment_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "system_setup_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_system_setup_posted", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "time_card",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_time_card", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "tools",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_tools", x => x.id);
                });

            // group is a reserved word in SQL. Npgsql quotes identifiers in the DDL it generates,
            // but hand-written SQL must write "group" in double quotes. table_name and
            // transaction_id are text, so the note's target is not checked.
            migrationBuilder.CreateTable(
                name: "transaction_notes",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    group = table.Column<string>(type: "text", nullable: true),
                    table_name = table.Column<string>(type: "text", nullable: true),
                    transaction_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_transaction_notes", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "user_credential",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    allowed_company_numbers = table.Column<string>(type: "text", nullable: true),
                    password = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_user_credential", x => x.id);
                });

            // members and policies are text[] arrays that may be null, and an empty array differs
            // from null in the same way as in user_authorizations.
            migrationBuilder.CreateTable(
                name: "user_groups",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    members = table.Column<string[]>(type: "text[]", nullable: true),
                    policies = table.Column<string[]>(type: "text[]", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_user_groups", x => x.id);
                });

            // A uuid key. disabled is a required boolean; entity, field and validator_id are
            // nullable text, and configuration is free text rather than jsonb, so it is not parsed
            // on write.
            migrationBuilder.CreateTable(
                name: "validators",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    configuration = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    disabled = table.Column<bool>(type: "boolean", nullable: false),
                    entity = table.Column<string>(type: "text", nullable: true),
                    field = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    validator_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_validators", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "vehicle",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_vehicle", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "vendor_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_vendor_posted", x => x.id);
                });

            // A uuid key, matching the type of sales_orders.web_store_id.
            migrationBuilder.CreateTable(
                name: "web_stores",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_web_stores", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "work_order_serial_numbers",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_serial_numbers", x => x.id);
                });

            // Each function builds one lower-case search line from a row. Fields are joined with
            // single spaces; COALESCE turns a null field into '' because one null in a || chain
            // makes the whole result null, and regexp_replace collapses every run of whitespace to
            // one space. Phone and fax values appear twice, as stored and with '(', ')' and '-'
            // removed, so '(12) 345-678' also yields '12 345678' and a search for either form
            // matches. All but the zip code function append that row's zip_code_search_terms
            // entry, or '' when there is none.
            migrationBuilder.Sql(@"CREATE FUNCTION compile_zip_code_search_terms(z zip_code) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    z.id || ' ' ||
    COALESCE(z.city, '') || ' ' ||
    COALESCE(z.state, '') || ' ' ||
    COALESCE(z.country, '') || ' ' ||
    COALESCE(z.county, ''), '\s+', ' ', 'g'));
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION compile_customer_search_terms(c customer) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    c.id || ' ' ||
    COALESCE(c.name, '') || ' ' ||
    COALESCE(c.attention, '') || ' ' ||
    COALESCE(c.street_address, '') || ' ' ||
    COALESCE(c.zip_code_id, '') || ' ' ||
    COALESCE(c.zip_ext, '') || ' ' ||
    COALESCE(c.email, '') || ' ' ||
    COALESCE(c.office_phone, '') || ' ' || regexp_replace(COALESCE(c.office_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.print_code, '') || ' ' ||
    COALESCE(c.message1, '') || ' ' ||
    COALESCE(c.message2, '') || ' ' ||
    COALESCE(c.message3, '') || ' ' ||
    COALESCE(c.alert, '') || ' ' ||
    COALESCE(c.contact_person, '') || ' ' ||
    COALESCE(c.home_phone, '') || ' ' || regexp_replace(COALESCE(c.home_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.fax, '') || ' ' || regexp_replace(COALESCE(c.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.secondary_address, '') || ' ' ||
    COALESCE(c.ship_address2, '') || ' ' ||
    COALESCE(c.ship_address3, '') || ' ' ||
    COALESCE(c.ship_address4, ''), '\s+', ' ', 'g')) || ' ' ||
    COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = c.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION compile_vendor_search_terms(v vendor) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    v.id || ' ' ||
    COALESCE(v.name, '') || ' ' ||
    COALESCE(v.attention, '') || ' ' ||
    COALESCE(v.street_address, '') || ' ' ||
    COALESCE(v.zip_code_id, '') || ' ' ||
    COALESCE(v.zip_ext, '') || ' ' ||
    COALESCE(v.email, '') || ' ' ||
    COALESCE(v.phone, '') || ' ' || regexp_replace(COALESCE(v.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.print_code, '') || ' ' ||
    COALESCE(v.fed_id, '') || ' ' ||
    COALESCE(v.fica_id, '') || ' ' ||
    COALESCE(v.salesperson, '') || ' ' ||
    COALESCE(v.salesperson_phone, '') || ' ' || regexp_replace(COALESCE(v.salesperson_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.fax, '') || ' ' || regexp_replace(COALESCE(v.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.salesperson_fax, '') || ' ' || regexp_replace(COALESCE(v.salesperson_fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.remark, '') || ' ' ||
    COALESCE(v.secondary_address, '') || ' ' ||
    COALESCE(v.salutation, '') || ' ' ||
    COALESCE(v.last, '') || ' ' ||
    COALESCE(v.first, '') || ' ' ||
    COALESCE(v.middle, '') || ' ' ||
    COALESCE(v.township, '') || ' ' ||
    COALESCE(v.county, ''), '\s+', ' ', 'g')) || ' ' ||
    COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = v.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION compile_employee_search_terms(e employee) RETURNS text AS $$
BEGIN
return LOWER(regexp_replace(
  e.id || ' ' ||
  COALESCE(e.name, '') || ' ' ||
  COALESCE(e.attention, '') || ' ' ||
  COALESCE(e.street_address, '') || ' ' ||
  COALESCE(e.zip_code_id, '') || ' ' ||
  COALESCE(e.zip_ext, '') || ' ' ||
  COALESCE(e.email, '') || ' ' ||
  COALESCE(e.phone, '') || ' ' || regexp_replace(COALESCE(e.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(e.ss, '') || ' ' ||
  COALESCE(e.drivers_license_id, '') || ' ' ||
  COALESCE(e.workman_comp_id, ''), '\s+', ' ', 'g')) || ' ' ||
  COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = e.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION compile_name_search_terms(n public.name) RETURNS text AS $$
BEGIN
return LOWER(regexp_replace(
  n.id || ' ' ||
  COALESCE(n.full_name, '') || ' ' ||
  COALESCE(n.attention, '') || ' ' ||
  COALESCE(n.street_address, '') || ' ' ||
  COALESCE(n.zip_code_id, '') || ' ' ||
  COALESCE(n.zip_ext, '') || ' ' ||
  COALESCE(n.email, '') || ' ' ||
  COALESCE(n.phone, '') || ' ' || regexp_replace(COALESCE(n.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(n.print_code, '') || ' ' ||
  COALESCE(n.title, '') || ' ' ||
  COALESCE(n.greeting_name, '') || ' ' ||
  COALESCE(n.comment, '') || ' ' ||
  COALESCE(n.fax, '') || ' ' || regexp_replace(COALESCE(n.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(n.contact_person, '') || ' ' ||
  COALESCE(n.fed_id, '') || ' ' ||
  COALESCE(n.secondary_address, ''), '\s+', ' ', 'g')) || ' ' ||
  COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = n.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;");

            // One trigger function per searched table. On DELETE it removes the terms row and
            // returns OLD, which a BEFORE row trigger must do for the delete to go ahead;
            // returning null would cancel it. On INSERT or UPDATE it inserts (NEW.id, terms) and,
            // when the key already holds that id, overwrites terms instead, then returns NEW so
            // the write proceeds unchanged. The terms are compiled from NEW before the row itself
            // is stored, so they reflect the values being written.
            migrationBuilder.Sql(@"CREATE FUNCTION customer_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM customer_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO customer_search_terms(id, terms) 
      VALUES (NEW.id, compile_customer_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_customer_search_terms
    DO
      UPDATE SET terms = compile_customer_search_terms(NEW)
      WHERE customer_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE FUNCTION vendor_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM vendor_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO vendor_search_terms(id, terms) 
      VALUES (NEW.id, compile_vendor_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_vendor_search_terms
    DO
      UPDATE SET terms = compile_vendor_search_terms(NEW)
      WHERE vendor_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE FUNCTION employee_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM employee_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO employee_search_terms(id, terms) 
      VALUES (NEW.id, compile_employee_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_employee_search_terms
    DO
      UPDATE SET terms = compile_employee_search_terms(NEW)
      WHERE employee_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE FUNCTION name_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM name_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO name_search_terms(id, terms) 
      VALUES (NEW.id, compile_name_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_name_search_terms
    DO
      UPDATE SET terms = compile_name_search_terms(NEW)
      WHERE name_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE FUNCTION zip_code_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM zip_code_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO zip_code_search_terms(id, terms) 
      VALUES (NEW.id, compile_zip_code_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_zip_code_search_terms
    DO
      UPDATE SET terms = compile_zip_code_search_terms(NEW)
      WHERE zip_code_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;");

            // The triggers fire BEFORE INSERT OR UPDATE OR DELETE for each row, so every write to
            // customer, vendor, employee, name or zip_code updates its terms row in the same
            // transaction, and an error inside a compile function aborts the write itself. Rows
            // that exist when a trigger is created get no terms until they are next written. A
            // zip_code change refreshes only zip_code_search_terms.
            migrationBuilder.Sql(@"CREATE TRIGGER customer_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON customer FOR EACH ROW EXECUTE FUNCTION customer_search_update();

CREATE TRIGGER vendor_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON vendor FOR EACH ROW EXECUTE FUNCTION vendor_search_update();

CREATE TRIGGER employee_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON employee FOR EACH ROW EXECUTE FUNCTION employee_search_update();

CREATE TRIGGER name_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON name FOR EACH ROW EXECUTE FUNCTION name_search_update();

CREATE TRIGGER zip_code_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON zip_code FOR EACH ROW EXECUTE FUNCTION zip_code_search_update();");
        }

        /// <summary>
        /// Reverses Up in dependency order. None of these statements uses CASCADE, so each drop
        /// works only if nothing still standing depends on the object, whether a foreign key, a
        /// view, a trigger or a function taking the table's row type.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The company record tables go first. None of them is referenced by a foreign key, a
            // view or a function, so their order among themselves, alphabetical here, doesn't
            // matter.
            migrationBuilder.DropTable(
                name: "address");

            migrationBuilder.DropTable(
                name: "assembly");

            // assembly_detail shares ids with assembly only by value, so the two can go in either
            // order; the same holds for each header and detail pair in this first group.
            migrationBuilder.DropTable(
                name: "assembly_detail");

            migrationBuilder.DropTable(
                name: "bank_reconciliation");

            migrationBuilder.DropTable(
                name: "bank_reconciliation_posted");

            migrationBuilder.DropTable(
                name: "bill_modified");

            migrationBuilder.DropTable(
                name: "caller_id_cross_reference");

            migrationBuilder.DropTable(
                name: "credit_card_transaction");

            // Pair tables such as dashboard_user_groups hold no foreign keys, so they may go
            // before or after dashboards and user_groups.
            migrationBuilder.DropTable(
                name: "dashboard_user_groups");

            migrationBuilder.DropTable(
                name: "dashboards");

            migrationBuilder.DropTable(
                name: "dispatcher_pin_colors");

            migrationBuilder.DropTable(
                name: "dispatcher_pin_configurations");

            migrationBuilder.DropTable(
                name: "dispatcher_pin_icons");

            migrationBuilder.DropTable(
                name: "drivers");

            migrationBuilder.DropTable(
                name: "email_accounts");

            migrationBuilder.DropTable(
                name: "email_attachments");

            migrationBuilder.DropTable(
                name: "emails");

            migrationBuilder.DropTable(
                name: "employee_additional_info");

            migrationBuilder.DropTable(
                name: "employee_detail");

            migrationBuilder.DropTable(
                name: "employee_posted");

            migrationBuilder.DropTable(
                name: "employer_file");

            migrationBuilder.DropTable(
                name: "fixed_asset");

            migrationBuilder.DropTable(
                name: "form_templates");

            migrationBuilder.DropTable(
                name: "holiday");

            migrationBuilder.DropTable(
                name: "integrations");

            migrationBuilder.DropTable(
                name: "invoice_serial_numbers");

            migrationBuilder.DropTable(
                name: "invoices_loaded");

            migrationBuilder.DropTable(
                name: "item_detail");

            migrationBuilder.DropTable(
                name: "item_log_images");

            migrationBuilder.DropTable(
                name: "item_prior_quantity_sold");

            migrationBuilder.DropTable(
                name: "item_prior_quantity_sold_posted");

            migrationBuilder.DropTable(
                name: "job_class");

            migrationBuilder.DropTable(
                name: "job_cost");

            migrationBuilder.DropTable(
                name: "job_cost_posted");

            migrationBuilder.DropTable(
                name: "job_detail");

            migrationBuilder.DropTable(
                name: "job_posted");

            migrationBuilder.DropTable(
                name: "labor_billing_rate");

            migrationBuilder.DropTable(
                name: "ledger_a_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_b_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_c_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_d_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_e_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_f_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_g_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_transaction");

            migrationBuilder.DropTable(
                name: "ledger_transaction_closeout_index");

            migrationBuilder.DropTable(
                name: "ledger_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_transaction_posted");

            migrationBuilder.DropTable(
                name: "load_logs");

            // Dropping locations removes its geometry column; the postgis extension itself stays,
            // since the closing AlterDatabase names only the enum.
            migrationBuilder.DropTable(
                name: "locations");

            migrationBuilder.DropTable(
                name: "manifest");

            migrationBuilder.DropTable(
                name: "material");

            migrationBuilder.DropTable(
                name: "material_detail");

            migrationBuilder.DropTable(
                name: "message_log");

            migrationBuilder.DropTable(
                name: "name_posted");

            migrationBuilder.DropTable(
                name: "paycheck_detail");

            migrationBuilder.DropTable(
                name: "paycheck_posted");

            migrationBuilder.DropTable(
                name: "payroll_category");

            migrationBuilder.DropTable(
                name: "payroll_category_detail");

            migrationBuilder.DropTable(
                name: "payroll_category_posted");

            migrationBuilder.DropTable(
                name: "phone_log");

            // Dropping postal_codes also drops the identity sequence behind its id.
            migrationBuilder.DropTable(
                name: "postal_codes");

            migrationBuilder.DropTable(
                name: "print_index");

            migrationBuilder.DropTable(
                name: "purchase_order_posted");

            migrationBuilder.DropTable(
                name: "quoted_price");

            migrationBuilder.DropTable(
                name: "quoted_price_posted");

            // rental_contracts, rental_dates, rental_groups, rental_shipments and
            // rental_type_templates hold no foreign keys, so they go with the other record tables,
            // while the four rental children that do hold keys wait until just before rentals.
            migrationBuilder.DropTable(
                name: "rental_contracts");

            migrationBuilder.DropTable(
                name: "rental_dates");

            migrationBuilder.DropTable(
                name: "rental_groups");

            migrationBuilder.DropTable(
                name: "rental_shipments");

            migrationBuilder.DropTable(
                name: "rental_type_templates");

            migrationBuilder.DropTable(
                name: "repair_order_details");

            migrationBuilder.DropTable(
                name: "repair_order_states");

            migrationBuilder.DropTable(
                name: "repair_orders");

            migrationBuilder.DropTable(
                name: "report_logs");

            migrationBuilder.DropTable(
                name: "report_snapshots");

            migrationBuilder.DropTable(
                name: "revision_cross_reference");

            migrationBuilder.DropTable(
                name: "salesperson_posted");

            migrationBuilder.DropTable(
                name: "serial_number_posted");

            migrationBuilder.DropTable(
                name: "shipping_charges");

            migrationBuilder.DropTable(
                name: "shipping_charges_detail");

            migrationBuilder.DropTable(
                name: "shipping_zone");

            migrationBuilder.DropTable(
                name: "single_name_code");

            migrationBuilder.DropTable(
                name: "single_name_code_posted");

            migrationBuilder.DropTable(
                name: "sms_configs");

            migrationBuilder.DropTable(
                name: "stock_adjustment");

            migrationBuilder.DropTable(
                name: "stock_adjustment_detail");

            migrationBuilder.DropTable(
                name: "system_setup_posted");

            migrationBuilder.DropTable(
                name: "time_card");

            migrationBuilder.DropTable(
                name: "tools");

            migrationBuilder.DropTable(
                name: "transaction_notes");

            migrationBuilder.DropTable(
                name: "user_credential");

            migrationBuilder.DropTable(
                name: "user_groups");

            migrationBuilder.DropTable(
                name: "validators");

            migrationBuilder.DropTable(
                name: "vehicle");

            migrationBuilder.DropTable(
                name: "vendor_posted");

            migrationBuilder.DropTable(
                name: "web_stores");

            // The last of the company record tables; from here on the order follows the
            // dependencies among the remaining objects.
            migrationBuilder.DropTable(
                name: "work_order_serial_numbers");

            // Triggers go before their functions, because PostgreSQL won't drop a function that a
            // trigger still uses without CASCADE. Each DROP TRIGGER names its table, since a
            // trigger belongs to one table.
            migrationBuilder.Sql(@"DROP TRIGGER zip_code_search_update_trigger ON zip_code;");

            migrationBuilder.Sql(@"DROP TRIGGER name_search_update_trigger ON name;");

            migrationBuilder.Sql(@"DROP TRIGGER employee_search_update_trigger ON employee;");

            migrationBuilder.Sql(@"DROP TRIGGER vendor_search_update_trigger ON vendor;");

            migrationBuilder.Sql(@"DROP TRIGGER customer_search_update_trigger ON customer;");

            // The trigger functions come next, now that nothing fires them. DROP FUNCTION without
            // an argument list is accepted because each of these names has a single signature.
            migrationBuilder.Sql(@"DROP FUNCTION zip_code_search_update;");

            migrationBuilder.Sql(@"DROP FUNCTION name_search_update;");

            migrationBuilder.Sql(@"DROP FUNCTION employee_search_update;");

            migrationBuilder.Sql(@"DROP FUNCTION vendor_search_update;");

            migrationBuilder.Sql(@"DROP FUNCTION customer_search_update;");

            // The compile functions take the row types of zip_code, public.name, employee, vendor
            // and customer as parameters, so they must be gone before those tables are dropped
            // below; a table whose row type a function uses can't be dropped without CASCADE.
            migrationBuilder.Sql(@"DROP FUNCTION compile_name_search_terms;");

            migrationBuilder.Sql(@"DROP FUNCTION compile_employee_search_terms;");

            migrationBuilder.Sql(@"DROP FUNCTION compile_vendor_search_terms;");

            migrationBuilder.Sql(@"DROP FUNCTION compile_customer_search_terms;");

            migrationBuilder.Sql(@"DROP FUNCTION compile_zip_code_search_terms;");

            // The terms tables go after the functions that read and write them,
            // zip_code_search_terms first, the reverse of Up.
            migrationBuilder.DropTable(
                name: "zip_code_search_terms");

            migrationBuilder.DropTable(
                name: "name_search_terms");

            migrationBuilder.DropTable(
                name: "employee_search_terms");

            migrationBuilder.DropTable(
                name: "vendor_search_terms");

            migrationBuilder.DropTable(
                name: "customer_search_terms");

            migrationBuilder.DropTable(
                name: "user_authorizations");

            // Dropping print_channels also drops the sequence that its serial id owns.
            migrationBuilder.DropTable(
                name: "print_channels");

            // sales_orders_view reads sales_order_line_items_view, so it goes first, and both
            // views must be gone before sales_order_line_items, which they read.
            migrationBuilder.Sql(@"DROP VIEW sales_orders_view;");

            migrationBuilder.Sql(@"DROP VIEW sales_order_line_items_view;");

            // With both views gone, nothing depends on the line items table any more.
            migrationBuilder.DropTable(
                name: "sales_order_line_items");

            migrationBuilder.DropTable(
                name: "sales_orders");

            migrationBuilder.DropTable(
                name: "purchase_order_detail");

            migrationBuilder.DropTable(
                name: "purchase_order");

            migrationBuilder.DropTable(
                name: "department");

            migrationBuilder.DropTable(
                name: "ledger_detail");

            migrationBuilder.DropTable(
                name: "ledger");

            migrationBuilder.DropTable(
                name: "serial_number");

            migrationBuilder.DropTable(
                name: "configurations");

            migrationBuilder.DropTable(
                name: "salesperson");

            // name and zip_code can go now that their triggers and compile functions are gone;
            // before that, the function whose parameter is public.name would have blocked this
            // drop.
            migrationBuilder.DropTable(
                name: "name");

            migrationBuilder.DropTable(
                name: "zip_code");

            migrationBuilder.DropTable(
                name: "work_order_shipments");

            migrationBuilder.DropTable(
                name: "invoice_shipments");

            migrationBuilder.DropTable(
                name: "work_order_posted");

            migrationBuilder.DropTable(
                name: "invoice_posted");

            migrationBuilder.DropTable(
                name: "customer_type");

            migrationBuilder.DropTable(
                name: "invoice_dates");

            migrationBuilder.DropTable(
                name: "work_order_dates");

            migrationBuilder.DropTable(
                name: "job");

            migrationBuilder.DropTable(
                name: "time_card_detail");

            // scale_ticket holds the foreign key to item, so it goes well before item; its index
            // ix_scale_ticket_item_id goes with it.
            migrationBuilder.DropTable(
                name: "scale_ticket");

            // Child before parent: shipment_logs references shipments, which references loads.
            // Dropping a referencing table removes its foreign key, which then frees the table it
            // pointed at.
            migrationBuilder.DropTable(
                name: "shipment_logs");

            migrationBuilder.DropTable(
                name: "shipments");

            migrationBuilder.DropTable(
                name: "loads");

            migrationBuilder.DropTable(
                name: "bank_statements");

            migrationBuilder.DropTable(
                name: "paycheck");

            migrationBuilder.DropTable(
                name: "ledger_bank_transactions");

            migrationBuilder.DropTable(
                name: "form1099");

            migrationBuilder.DropTable(
                name: "work_order_detail");

            migrationBuilder.DropTable(
                name: "work_order");

            migrationBuilder.DropTable(
                name: "invoice_detail");

            // vendor can go now that its trigger and compile_vendor_search_terms are gone.
            migrationBuilder.DropTable(
                name: "vendor");

            migrationBuilder.DropTable(
                name: "accounts_payable_check");

            migrationBuilder.DropTable(
                name: "bill_detail");

            migrationBuilder.DropTable(
                name: "bill_posted");

            migrationBuilder.DropTable(
                name: "bill");

            migrationBuilder.DropTable(
                name: "report_categories");

            migrationBuilder.DropTable(
                name: "report_category_links");

            migrationBuilder.DropTable(
                name: "report_stylesheets");

            // reports goes after report_category_links and report_categories, though no declared
            // key ties them.
            migrationBuilder.DropTable(
                name: "reports");

            migrationBuilder.DropTable(
                name: "item_posted");

            // employee can go now that its trigger and compile_employee_search_terms are gone.
            migrationBuilder.DropTable(
                name: "employee");

            // The ledger pairs go from g back to a, each detail table just before its header.
            migrationBuilder.DropTable(
                name: "ledger_g_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_g_transaction");

            migrationBuilder.DropTable(
                name: "ledger_f_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_f_transaction");

            migrationBuilder.DropTable(
                name: "ledger_e_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_e_transaction");

            migrationBuilder.DropTable(
                name: "ledger_d_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_d_transaction");

            migrationBuilder.DropTable(
                name: "ledger_c_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_c_transaction");

            migrationBuilder.DropTable(
                name: "ledger_b_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_b_transaction");

            migrationBuilder.DropTable(
                name: "ledger_a_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_a_transaction");

            migrationBuilder.DropTable(
                name: "gl_account_posted");

            // Dropping system_setup removes the '#' row that StylesheetsService reads.
            migrationBuilder.DropTable(
                name: "system_setup");

            migrationBuilder.DropTable(
                name: "deposit_detail");

            migrationBuilder.DropTable(
                name: "deposit");

            migrationBuilder.DropTable(
                name: "invoice");

            migrationBuilder.DropTable(
                name: "customer_posted");

            // customer can go now that its trigger and compile_customer_search_terms are gone.
            migrationBuilder.DropTable(
                name: "customer");

            migrationBuilder.DropTable(
                name: "gl_account");

            migrationBuilder.DropTable(
                name: "sms_messages");

            // The four rental children go before rentals, because their Restrict foreign keys
            // would otherwise block dropping rentals.
            migrationBuilder.DropTable(
                name: "rental_item_logs");

            migrationBuilder.DropTable(
                name: "rental_contract_signatures");

            migrationBuilder.DropTable(
                name: "rental_surcharges");

            migrationBuilder.DropTable(
                name: "rental_details");

            migrationBuilder.DropTable(
                name: "rentals");

            // item goes after scale_ticket, the only table with a foreign key to it.
            migrationBuilder.DropTable(
                name: "item");

            // Runs last, once every table is gone. It names only the enum in OldAnnotation, so
            // Npgsql drops the item_serialization_mode type, while citext, pg_trgm and postgis
            // have no entry here and stay installed.
            migrationBuilder.AlterDatabase()
                .OldAnnotation("Npgsql:Enum:item_serialization_mode", "NotRequired,SerialNumber");
        }
    }
}
