/*
 * Creates five PostgreSQL tables for journal types, ledger entries, ledger category allocations
 * and two tables whose names end in temp, and drops them again. Up creates journal_type first
 * because ledger_entry, created last, has a foreign key to it. The three tables in between do not
 * reference any table created here. Every foreign key in this migration points at master tables
 * that must already exist in the database when Up runs. Down drops ledger_entry before
 * journal_type so that the referencing table is gone before the table it references, and EF Core
 * runs Up when applying the migration and Down when reverting it.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using System.Collections;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb; 

[DbContext(typeof(CompanyDbContext))]
[Migration("20230518125259_New_Ledger_Tables")]
public partial class New_Ledger_Tables : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // journal_type comes first because ledger_entry's journal_type_id foreign key needs this
        // table and its key to exist. The identity strategy makes PostgreSQL assign the next
        // sequence value when an insert leaves id_journal_type out. An explicit id is still
        // accepted but does not move the sequence, so a later generated id can clash with it. The
        // non-nullable flags and counters have no default and must be supplied on insert. The four
        // nullable is_ flags fall back to false when omitted but still accept an explicit NULL.
        migrationBuilder.CreateTable(
            name: "journal_type",
            columns: table => new
            {
                id_journal_type = table.Column<int>(type: "integer", nullable: false)
                    .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                map_code = table.Column<string>(type: "text", nullable: false),
                is_refundable_code = table.Column<bool>(type: "boolean", nullable: false),
                map_bank_transaction_ref_code = table.Column<string>(type: "text", nullable: true),
                journal_type_code = table.Column<string>(type: "text", nullable: false),
                description = table.Column<string>(type: "text", nullable: true),
                include_batch_no = table.Column<bool>(type: "boolean", nullable: false),
                include_document_no = table.Column<bool>(type: "boolean", nullable: false),
                include_customer = table.Column<bool>(type: "boolean", nullable: false),
                include_supplier = table.Column<bool>(type: "boolean", nullable: false),
                include_staff = table.Column<bool>(type: "boolean", nullable: false),
                include_project = table.Column<bool>(type: "boolean", nullable: false),
                include_wo = table.Column<bool>(type: "boolean", nullable: false),
                include_asset = table.Column<bool>(type: "boolean", nullable: false),
                include_webmin_desk = table.Column<bool>(type: "boolean", nullable: false),
                disable_journal_type = table.Column<bool>(type: "boolean", nullable: false),
                track_journal_asset_project_wo_desiginator = table.Column<int>(type: "integer", nullable: false),
                update_pm_call_meter = table.Column<bool>(type: "boolean", nullable: false),
                generate_accrual_reverse_journal = table.Column<bool>(type: "boolean", nullable: false),
                journal_count = table.Column<int>(type: "integer", nullable: false),
                total_amount = table.Column<float>(type: "real", nullable: false),
                is_open_close = table.Column<bool>(type: "boolean", nullable: true, defaultValue: false),
                is_sales_gst_recon_journal = table.Column<bool>(type: "boolean", nullable: true, defaultValue: false),
                is_cash_journal = table.Column<bool>(type: "boolean", nullable: true, defaultValue: false),
                is_purchase_cost_journal = table.Column<bool>(type: "boolean", nullable: true, defaultValue: false),
                tax_template_line_no = table.Column<int>(type: "integer", nullable: false)
            },
            constraints: table =>
            {
                // This primary key gives id_journal_type the unique index that the foreign key
                // from ledger_entry.journal_type_id requires. That foreign key sets no delete
                // action, so deleting a journal_type row that ledger entries still point at is
                // refused.
                table.PrimaryKey("PK_journal_type", x => x.id_journal_type);
            });

        // Neither ledger_entry_tran_ref nor i_finance_category_type_id carries a constraint here,
        // so the database accepts any integer in them. percentage and amount are numeric(18,2):
        // values are rounded to two decimals (12.345 is stored as 12.35), and at most 16 digits
        // may come before the point. Both timestamps default to CURRENT_TIMESTAMP, which in
        // PostgreSQL is the start of the current transaction, so rows inserted in one transaction
        // share the same value. The default applies on insert only; an update leaves
        // last_modified_timestamp unchanged unless it sets it.
        migrationBuilder.CreateTable(
            name: "ledger_entry_category_allocation",
            columns: table => new
            {
                id_ledger_entry_category_allocation = table.Column<int>(type: "integer", nullable: false)
                    .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                ledger_entry_tran_ref = table.Column<int>(type: "integer", nullable: false),
                i_finance_category_type_id = table.Column<int>(type: "integer", nullable: false),
                percentage = table.Column<decimal>(type: "numeric(18,2)", precision: 18, scale: 2, nullable: false),
                amount = table.Column<decimal>(type: "numeric(18,2)", precision: 18, scale: 2, nullable: false),
                created_by = table.Column<int>(type: "integer", nullable: false),
                creation_timestamp = table.Column<DateTime>(type: "timestamp with time zone", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                last_modified_by = table.Column<int>(type: "integer", nullable: false),
                last_modified_timestamp = table.Column<DateTime>(type: "timestamp with time zone", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
            },
            constraints: table =>
            {
                // The primary key is the only constraint on this table. row_version is marked as a
                // row version, which EF Core treats as a concurrency token. An update or delete
                // through EF therefore sends the value it last read and raises a concurrency error
                // when no row still holds that value.
                table.PrimaryKey("PK_ledger_entry_category_allocation", x => x.id_ledger_entry_category_allocation);
            });

        // The double precision amount columns and currency_factor default to 0 when an insert
        // omits them. The non-nullable text columns have no default and must be supplied: the two
        // shortcut dimension codes, income_account, cost_account, cost_gst_account,
        // sundry_debtor_control_account, journal_identifier and currency_code. The two insurance
        // flags, the user and company ids and document_date must also be given.
        migrationBuilder.CreateTable(
            name: "ledger_entry_charge_temp",
            columns: table => new
            {
                id_ledger_entry_charge_temp = table.Column<int>(type: "integer", nullable: false)
                    .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                i_sys_user_id = table.Column<int>(type: "integer", nullable: false),
                i_sys_company_id = table.Column<int>(type: "integer", nullable: false),
                shortcut_dimension_1_code = table.Column<string>(type: "text", nullable: false),
                shortcut_dimension_2_code = table.Column<string>(type: "text", nullable: false),
                charge_description = table.Column<string>(type: "text", nullable: true),
                line_amount = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                gst_amount = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                charge_total_amount = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                income_account = table.Column<string>(type: "text", nullable: false),
                cost_account = table.Column<string>(type: "text", nullable: false),
                income_gst_account = table.Column<string>(type: "text", nullable: true),
                cost_gst_account = table.Column<string>(type: "text", nullable: false),
                gst_group_code = table.Column<string>(type: "text", nullable: true),
                gst_premium_ext_ref_no = table.Column<string>(type: "text", nullable: true),
                is_received_from_insurance = table.Column<bool>(type: "boolean", nullable: false),
                is_paid_to_insurance_company = table.Column<bool>(type: "boolean", nullable: false),
                sundry_debtor_control_account = table.Column<string>(type: "text", nullable: false),
                journal_identifier = table.Column<string>(type: "text", nullable: false),
                document_date = table.Column<DateOnly>(type: "date", nullable: false),
                self_billed_invoice_no = table.Column<string>(type: "text", nullable: true),
                document_no = table.Column<string>(type: "text", nullable: true),
                external_document_no = table.Column<string>(type: "text", nullable: true),
                journal_amount_by_account_currency = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                journal_gst_amount_by_account_currency = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                journal_amount_lcy = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                journal_gst_amount_lcy = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                currency_code = table.Column<string>(type: "text", nullable: false),
                currency_factor = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0)
            },
            constraints: table =>
            {
                // Primary key on the identity id. The three foreign keys after it check the two
                // shortcut dimension codes and the currency code against master tables.
                table.PrimaryKey("PK_ledger_entry_charge_temp", x => x.id_ledger_entry_charge_temp);
                // shortcut_dimension_2_code must match an asset_category_master_code in
                // asset_category_master. The column is non-nullable, so no row can skip this
                // check. A later migration that drops or alters this constraint must use the exact
                // name shown.
                table.ForeignKey(
                    name: "FK_ledger_entry_charge_temp_asset_category_master_shortcut_di~",
                    column: x => x.shortcut_dimension_2_code,
                    principalTable: "asset_category_master",
                    principalColumn: "asset_category_master_code");
                // shortcut_dimension_1_code is checked against asset_department_master, so
                // dimension 1 points at departments and dimension 2 at categories. ledger_entry
                // uses the same pairing.
                table.ForeignKey(
                    name: "FK_ledger_entry_charge_temp_asset_department_master_shortcut_~",
                    column: x => x.shortcut_dimension_1_code,
                    principalTable: "asset_department_master",
                    principalColumn: "asset_department_master_code");
                // currency_code must exist in currency_master.currency_master_code. No delete
                // action is given, so deleting a currency that a charge row still uses fails. The
                // referenced column must carry a primary key or unique constraint for this
                // statement to succeed.
                table.ForeignKey(
                    name: "FK_ledger_entry_charge_temp_finance_currency_master_currency_~",
                    column: x => x.currency_code,
                    principalTable: "currency_master",
                    principalColumn: "currency_master_code");
            });

        // Rows here carry the same four amount columns and currency_factor as the charge table,
        // defaulting to 0.0 when omitted. customer_id, supplier_id, staff_id, asset_id, project_id
        // and wo_id are non-nullable integers with no default and no constraint. Each insert must
        // therefore give a number, but the database does not look it up in any master table. The
        // two shortcut dimension codes likewise accept any non-null text in this table.
        migrationBuilder.CreateTable(
            name: "ledger_entry_security_temp",
            columns: table => new
            {
                id_ledger_entry_security_temp = table.Column<int>(type: "integer", nullable: false)
                    .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                i_sys_user_id = table.Column<int>(type: "integer", nullable: false),
                i_sys_company_id = table.Column<int>(type: "integer", nullable: false),
                security_hold_refund_identifier = table.Column<string>(type: "text", nullable: false),
                shortcut_dimension_1_code = table.Column<string>(type: "text", nullable: false),
                shortcut_dimension_2_code = table.Column<string>(type: "text", nullable: false),
                bank_transaction_reference_code = table.Column<string>(type: "text", nullable: false),
                bank_transaction_reference_description = table.Column<string>(type: "text", nullable: true),
                cheque_no = table.Column<string>(type: "text", nullable: true),
                transaction_type_code = table.Column<string>(type: "text", nullable: true),
                transaction_sub_type_code = table.Column<string>(type: "text", nullable: true),
                map_code = table.Column<string>(type: "text", nullable: false),
                ledger_account = table.Column<string>(type: "text", nullable: false),
                gst_account = table.Column<string>(type: "text", nullable: true),
                balancing_account_type_code = table.Column<string>(type: "text", nullable: false),
                balancing_account = table.Column<string>(type: "text", nullable: false),
                gst_group = table.Column<string>(type: "text", nullable: true),
                gst_treatment_type_code = table.Column<string>(type: "text", nullable: true),
                journal_identifier = table.Column<string>(type: "text", nullable: false),
                customer_id = table.Column<int>(type: "integer", nullable: false),
                supplier_id = table.Column<int>(type: "integer", nullable: false),
                staff_id = table.Column<int>(type: "integer", nullable: false),
                asset_id = table.Column<int>(type: "integer", nullable: false),
                project_id = table.Column<int>(type: "integer", nullable: false),
                wo_id = table.Column<int>(type: "integer", nullable: false),
                document_date = table.Column<DateOnly>(type: "date", nullable: false),
                posting_date = table.Column<DateOnly>(type: "date", nullable: false),
                entry_status_code = table.Column<string>(type: "text", nullable: true),
                external_document_no = table.Column<string>(type: "text", nullable: true),
                journal_amount_by_account_currency = table.Column<double>(type: "double precision", nullable: false, defaultValue: 0.0),
                journal_gst_amount_by_account_currency = table.Column<double>(type: "double precision", nullable: false, defaultValue: 0.0),
                journal_amount_lcy = table.Column<double>(type: "double precision", nullable: false, defaultValue: 0.0),
                journal_gst_amount_lcy = table.Column<double>(type: "double precision", nullable: false, defaultValue: 0.0),
                currency_code = table.Column<string>(type: "text", nullable: false),
                currency_factor = table.Column<double>(type: "double precision", nullable: false, defaultValue: 0.0),
                gst_premium_ext_ref_no = table.Column<string>(type: "text", nullable: true)
            },
            constraints: table =>
            {
                // Primary key on the identity id. The three foreign keys after it are the only
                // references this table declares.
                table.PrimaryKey("PK_ledger_entry_security_temp", x => x.id_ledger_entry_security_temp);
                // bank_transaction_reference_code is non-nullable and must name an existing
                // bank_transaction_reference row. ledger_entry declares the same reference, so a
                // code still used by either table cannot be deleted from
                // bank_transaction_reference.
                table.ForeignKey(
                    name: "FK_ledger_entry_security_temp_bank_transaction_reference_code",
                    column: x => x.bank_transaction_reference_code,
                    principalTable: "bank_transaction_reference",
                    principalColumn: "bank_transaction_reference_code");
                // currency_code must match currency_master.currency_master_code, the same target
                // the charge table and ledger_entry use.
                table.ForeignKey(
                    name: "FK_ledger_entry_security_temp_finance_currency_master_currenc~",
                    column: x => x.currency_code,
                    principalTable: "currency_master",
                    principalColumn: "currency_master_code");
                // security_hold_refund_identifier must equal a security_hold_refund_type_code in
                // security_hold_refund_type. The column is non-nullable, so a row cannot be stored
                // without a valid type.
                table.ForeignKey(
                    name: "FK_ledger_entry_security_temp_security_hold_refund_type_secur~",
                    column: x => x.security_hold_refund_identifier,
                    principalTable: "security_hold_refund_type",
                    principalColumn: "security_hold_refund_type_code");
            });

        // ledger_entry is created last because its journal_type_id foreign key needs journal_type
        // from the start of Up. Each double precision column defaults to 0, while
        // allocate_revenue_tds is a non-nullable real with no default. ledger_dim_hashmap maps a
        // Hashtable to PostgreSQL hstore, whose keys and values are text; the hstore extension
        // must be installed before this statement runs, or table creation fails. Non-nullable
        // columns without a default, such as the integer ids, cheque_date, mandate_request_date
        // and the boolean flags, must be given on every insert.
        migrationBuilder.CreateTable(
            name: "ledger_entry",
            columns: table => new
            {
                id_ledger_entry = table.Column<int>(type: "integer", nullable: false)
                    .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                journal_type_id = table.Column<int>(type: "integer", nullable: false),
                journal_identifier = table.Column<string>(type: "text", nullable: false),
                shortcut_dimension_1_code = table.Column<string>(type: "text", nullable: false),
                shortcut_dimension_2_code = table.Column<string>(type: "text", nullable: false),
                sub_ledger_id = table.Column<string>(type: "text", nullable: true),
                ledger_account = table.Column<string>(type: "text", nullable: false),
                ledger_account_description = table.Column<string>(type: "text", nullable: true),
                gst_account = table.Column<string>(type: "text", nullable: false),
                gst_account_description = table.Column<string>(type: "text", nullable: true),
                map_code = table.Column<string>(type: "text", nullable: false),
                map_description = table.Column<string>(type: "text", nullable: false),
                balancing_account_type_code = table.Column<string>(type: "text", nullable: false),
                balancing_account = table.Column<string>(type: "text", nullable: false),
                balancing_description = table.Column<string>(type: "text", nullable: true),
                text = table.Column<string>(type: "text", nullable: true),
                entry_no = table.Column<int>(type: "integer", nullable: false),
                transaction_type_code = table.Column<string>(type: "text", nullable: true),
                transaction_sub_type_code = table.Column<string>(type: "text", nullable: true),
                gst_treatment_type_code = table.Column<string>(type: "text", nullable: false),
                bank_transaction_reference_code = table.Column<string>(type: "text", nullable: false),
                bank_transaction_reference_description = table.Column<string>(type: "text", nullable: true),
                gst_slab_code = table.Column<string>(type: "text", nullable: true),
                gst_rate = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                gst_rcm_rate = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                cheque_no = table.Column<string>(type: "text", nullable: true),
                cheque_date = table.Column<DateOnly>(type: "date", nullable: false),
                mandate_id = table.Column<int>(type: "integer", nullable: false),
                customer_mandate_reference = table.Column<string>(type: "text", nullable: true),
                document_date = table.Column<DateOnly>(type: "date", nullable: false),
                mandate_request_date = table.Column<DateOnly>(type: "date", nullable: false),
                posting_date = table.Column<DateOnly>(type: "date", nullable: false),
                wo_series_code = table.Column<string>(type: "text", nullable: true),
                wo_series_code_description = table.Column<string>(type: "text", nullable: false),
                wo_track_journal_asset_project_wo_desiginator = table.Column<string>(type: "text", nullable: true),
                wo_gl_entry_category = table.Column<string>(type: "text", nullable: true),
                wo_item_gl_entry_category = table.Column<string>(type: "text", nullable: true),
                wo_labour_gl_entry_category = table.Column<string>(type: "text", nullable: true),
                wo_ap_gl_entry_category = table.Column<string>(type: "text", nullable: true),
                wo_ar_gl_entry_category = table.Column<string>(type: "text", nullable: true),
                wo_tools_gl_entry_category = table.Column<string>(type: "text", nullable: true),
                asset_group_identifier = table.Column<string>(type: "text", nullable: false),
                asset_track_journal_asset_project_wo_desiginator = table.Column<string>(type: "text", nullable: true),
                asset_business_location = table.Column<string>(type: "text", nullable: false),
                asset_location = table.Column<string>(type: "text", nullable: false),
                asset_dimension_1_code = table.Column<string>(type: "text", nullable: false),
                asset_dimension_2_code = table.Column<string>(type: "text", nullable: false),
                asset_fund_1_code = table.Column<string>(type: "text", nullable: false),
                asset_fund_2_code = table.Column<string>(type: "text", nullable: false),
                asset_operational_status_code = table.Column<string>(type: "text", nullable: false),
                project_identifier = table.Column<string>(type: "text", nullable: false),
                project_track_journal_asset_project_wo_desiginator = table.Column<string>(type: "text", nullable: true),
                staff_id = table.Column<int>(type: "integer", nullable: false),
                staff_track_journal_asset_project_wo_desiginator = table.Column<string>(type: "text", nullable: true),
                customer_id = table.Column<int>(type: "integer", nullable: false),
                customer_track_journal_asset_project_wo_desiginator = table.Column<string>(type: "text", nullable: false),
                supplier_id = table.Column<int>(type: "integer", nullable: false),
                supplier_track_journal_asset_project_wo_desiginator = table.Column<string>(type: "text", nullable: true),
                journal_amount_by_account_currency = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                journal_gst_amount_by_account_currency = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                journal_amount_lcy = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                journal_gst_amount_lcy = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                is_journal_uploaded_into_bank_statement = table.Column<bool>(type: "boolean", nullable: false),
                entry_status_code = table.Column<string>(type: "text", nullable: true),
                identifier = table.Column<string>(type: "text", nullable: true),
                day_type_code = table.Column<string>(type: "text", nullable: false),
                is_pr_for_material = table.Column<bool>(type: "boolean", nullable: false),
                pm_work_order_id = table.Column<int>(type: "integer", nullable: false),
                pm_call_schedule_task_id = table.Column<int>(type: "integer", nullable: false),
                pm_photo_input_id = table.Column<int>(type: "integer", nullable: false),
                pm_data_input_template_setup_id = table.Column<int>(type: "integer", nullable: false),
                pm_call_schedule_id = table.Column<int>(type: "integer", nullable: false),
                webmin_operator_task_id = table.Column<int>(type: "integer", nullable: false),
                webmin_operator_task_execution_id = table.Column<int>(type: "integer", nullable: false),
                webmin_data_input_template_setup_id = table.Column<int>(type: "integer", nullable: false),
                is_batch_posting = table.Column<bool>(type: "boolean", nullable: false),
                batch_no = table.Column<int>(type: "integer", nullable: false),
                external_document_no = table.Column<string>(type: "text", nullable: true),
                external_document_date = table.Column<DateOnly>(type: "date", nullable: false),
                payable_remittance_advice_id = table.Column<int>(type: "integer", nullable: false),
                mandate_history_id = table.Column<int>(type: "integer", nullable: false),
                doc_nature_code = table.Column<string>(type: "text", nullable: true),
                credit_note_identifier = table.Column<string>(type: "text", nullable: true),
                debit_note_identifier = table.Column<string>(type: "text", nullable: true),
                puchase_receipt_no = table.Column<string>(type: "text", nullable: true),
                sales_invoice_no = table.Column<string>(type: "text", nullable: true),
                sales_receipt_no = table.Column<string>(type: "text", nullable: true),
                sales_return_no = table.Column<string>(type: "text", nullable: true),
                purchase_invoice_no = table.Column<string>(type: "text", nullable: true),
                purchase_return_no = table.Column<string>(type: "text", nullable: true),
                converted_voucher_no = table.Column<string>(type: "text", nullable: true),
                location_id = table.Column<string>(type: "text", nullable: true),
                posting_group_id = table.Column<string>(type: "text", nullable: true),
                posting_group_description = table.Column<string>(type: "text", nullable: true),
                gst_customer = table.Column<string>(type: "text", nullable: true),
                gst_jurisdiction_code = table.Column<string>(type: "text", nullable: true),
                gst_vendor = table.Column<string>(type: "text", nullable: true),
                gst_place_of_supply = table.Column<string>(type: "text", nullable: true),
                wht_posting_group_id = table.Column<string>(type: "text", nullable: false),
                tds_section_code = table.Column<string>(type: "text", nullable: true),
                tds_slab_code = table.Column<string>(type: "text", nullable: true),
                tds_certificate_no = table.Column<string>(type: "text", nullable: true),
                tds_amount_lcy = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                payment_reference_identifier = table.Column<string>(type: "text", nullable: true),
                station_id = table.Column<string>(type: "text", nullable: true),
                shift_id = table.Column<string>(type: "text", nullable: true),
                source_identifier = table.Column<string>(type: "text", nullable: true),
                source_key4 = table.Column<string>(type: "text", nullable: true),
                source_id_list = table.Column<string>(type: "text", nullable: true),
                terminal_identifier = table.Column<string>(type: "text", nullable: true),
                reference_sign = table.Column<string>(type: "text", nullable: true),
                ref_tran_sgn = table.Column<string>(type: "text", nullable: true),
                ref_entry_no = table.Column<int>(type: "integer", nullable: false),
                record_id_in_source_physical_table = table.Column<string>(type: "text", nullable: true),
                table_field_nos_to_be_updated = table.Column<string>(type: "text", nullable: true),
                executable_sql_stmt_on_post = table.Column<string>(type: "text", nullable: true),
                payment_descriminator = table.Column<string>(type: "text", nullable: true),
                refund_descriminator = table.Column<string>(type: "text", nullable: true),
                security_descriminator = table.Column<string>(type: "text", nullable: true),
                failed_payment_descriminator = table.Column<string>(type: "text", nullable: true),
                pdc_descriminator = table.Column<string>(type: "text", nullable: true),
                dishonoured_pdc_descriminator = table.Column<string>(type: "text", nullable: true),
                discount_descriminator = table.Column<string>(type: "text", nullable: true),
                turn_over_tax_descriminator = table.Column<string>(type: "text", nullable: true),
                penalty_descriminator = table.Column<string>(type: "text", nullable: true),
                remark = table.Column<string>(type: "text", nullable: true),
                price_per_unit = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                quantity = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                exchange_rate_for_amount = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                exchange_rate_for_gst = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                item_ext_ledger_ref_no = table.Column<string>(type: "text", nullable: true),
                gst_premium_ext_ref_no = table.Column<string>(type: "text", nullable: true),
                recurrence_key = table.Column<string>(type: "text", nullable: true),
                converted_doc_no = table.Column<string>(type: "text", nullable: true),
                item_track_journal_asset_project_wo_desiginator = table.Column<string>(type: "text", nullable: true),
                entry_category = table.Column<string>(type: "text", nullable: true),
                project_work_category_group_code = table.Column<string>(type: "text", nullable: true),
                project_work_category_code = table.Column<string>(type: "text", nullable: true),
                work_category_description = table.Column<string>(type: "text", nullable: true),
                item_id = table.Column<int>(type: "integer", nullable: false),
                item_account_code = table.Column<string>(type: "text", nullable: true),
                gl_account_code = table.Column<int>(type: "integer", nullable: false),
                currency_code = table.Column<string>(type: "text", nullable: false),
                currency_factor = table.Column<Double>(type: "double precision", nullable: false, defaultValue: 0),
                ledger_dim_hashmap = table.Column<Hashtable>(type: "hstore", nullable: true),
                finance_category_mst_ids = table.Column<string>(type: "text", nullable: true),
                pm_calendar_code = table.Column<string>(type: "text", nullable: true),
                pm_pool_code = table.Column<string>(type: "text", nullable: true),
                pm_station_code = table.Column<string>(type: "text", nullable: true),
                pm_call_code = table.Column<string>(type: "text", nullable: true),
                pm_project_code = table.Column<string>(type: "text", nullable: true),
                pm_project_batch_code = table.Column<string>(type: "text", nullable: true),
                pm_planner_work_category_code = table.Column<string>(type: "text", nullable: true),
                pm_wo_type_code = table.Column<string>(type: "text", nullable: true),
                pm_work_category_group_code = table.Column<string>(type: "text", nullable: true),
                pm_work_category_code = table.Column<string>(type: "text", nullable: true),
                pm_work_failure_code = table.Column<string>(type: "text", nullable: true),
                pm_call_priority_code = table.Column<string>(type: "text", nullable: true),
                pm_project_priority_code = table.Column<string>(type: "text", nullable: true),
                journal_category_category_mid_level_code = table.Column<string>(type: "text", nullable: true),
                journal_cat_category_code = table.Column<string>(type: "text", nullable: true),
                journal_cat_mid_level_category_code = table.Column<string>(type: "text", nullable: true),
                journal_cat_grouping_code = table.Column<string>(type: "text", nullable: true),
                journal_cat_development_code = table.Column<string>(type: "text", nullable: true),
                securedtemp_table_id_code = table.Column<int>(type: "integer", nullable: false),
                allocate_revenue_tds = table.Column<float>(type: "real", nullable: false),
                mandate_request_no = table.Column<string>(type: "text", nullable: true)
            },
            constraints: table =>
            {
                // The primary key is followed by 40 foreign keys, none of which sets a delete
                // action. Deleting a referenced master row therefore fails while a ledger entry
                // still points at it. Nullable referencing columns skip their check when they hold
                // NULL.
                table.PrimaryKey("PK_ledger_entry", x => x.id_ledger_entry);
                // shortcut_dimension_2_code must exist in asset_category_master. Being
                // non-nullable, it is checked on every insert and on any update that changes it.
                table.ForeignKey(
                    name: "FK_ledger_entry_asset_category_master_shortcut_dimension_2_code",
                    column: x => x.shortcut_dimension_2_code,
                    principalTable: "asset_category_master",
                    principalColumn: "asset_category_master_code");
                // shortcut_dimension_1_code must exist in asset_department_master, matching the
                // pairing used by ledger_entry_charge_temp.
                table.ForeignKey(
                    name: "FK_ledger_entry_asset_department_master_shortcut_dimension_1_~",
                    column: x => x.shortcut_dimension_1_code,
                    principalTable: "asset_department_master",
                    principalColumn: "asset_department_master_code");
                // The non-nullable bank_transaction_reference_code must name an existing
                // bank_transaction_reference row.
                table.ForeignKey(
                    name: "FK_ledger_entry_bank_transaction_reference",
                    column: x => x.bank_transaction_reference_code,
                    principalTable: "bank_transaction_reference",
                    principalColumn: "bank_transaction_reference_code");
                // gst_account is non-nullable and checked against finance_ac_master.ledger_id, so
                // each ledger entry needs an existing account there. ledger_account has no
                // constraint in this table.
                table.ForeignKey(
                    name: "FK_ledger_entry_finance_ac_master_gst_account",
                    column: x => x.gst_account,
                    principalTable: "finance_ac_master",
                    principalColumn: "ledger_id");
                // currency_code must exist in currency_master, like the two temp tables.
                table.ForeignKey(
                    name: "FK_ledger_entry_finance_currency_master_currency_code",
                    column: x => x.currency_code,
                    principalTable: "currency_master",
                    principalColumn: "currency_master_code");
                // gst_jurisdiction_code is nullable, so a NULL skips this check and only non-null
                // codes must exist in gst_jurisdiction_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_gst_jurisdiction_master_gst_jurisdiction_code",
                    column: x => x.gst_jurisdiction_code,
                    principalTable: "gst_jurisdiction_master",
                    principalColumn: "gst_jurisdiction_code");
                // gst_slab_code is nullable as well; when set, it must match a gst_slab_code in
                // gst_slab_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_gst_slab_master_gst_slab_code",
                    column: x => x.gst_slab_code,
                    principalTable: "gst_slab_master",
                    principalColumn: "gst_slab_code");
                // gst_treatment_type_code is non-nullable, unlike the slab and jurisdiction codes,
                // so every ledger entry must carry a code present in gst_treatment_type.
                table.ForeignKey(
                    name: "FK_ledger_entry_gst_treatment_type_gst_treatment_type_code",
                    column: x => x.gst_treatment_type_code,
                    principalTable: "gst_treatment_type",
                    principalColumn: "gst_treatment_type_code");
                // pm_project_code is nullable and points at i_company_structure.structure_code,
                // the same column that gst_vendor references.
                table.ForeignKey(
                    name: "FK_ledger_entry_i_company_structure_pm_project_code",
                    column: x => x.pm_project_code,
                    principalTable: "i_company_structure",
                    principalColumn: "structure_code");
                // item_id is non-nullable and checked against
                // i_gmd_item_type.i_gmd_item_type_code, so each ledger entry must name an existing
                // item type.
                table.ForeignKey(
                    name: "FK_ledger_entry_i_gmd_item_type_item_id",
                    column: x => x.item_id,
                    principalTable: "i_gmd_item_type",
                    principalColumn: "i_gmd_item_type_code");
                // pm_call_code is optional; when present, it must match pm_call_master_code in
                // i_pm_call_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_i_pm_call_master_pm_call_code",
                    column: x => x.pm_call_code,
                    principalTable: "i_pm_call_master",
                    principalColumn: "pm_call_master_code");
                // pm_calendar_code is optional; when set, it must exist in i_pm_calendar_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_i_pm_calendar_master_pm_calendar_code",
                    column: x => x.pm_calendar_code,
                    principalTable: "i_pm_calendar_master",
                    principalColumn: "pm_calendar_master_code");
                // pm_pool_code is optional and is checked against the i_pm_pool_code column of
                // i_pm_pool_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_i_pm_pool_master_pm_pool_code",
                    column: x => x.pm_pool_code,
                    principalTable: "i_pm_pool_master",
                    principalColumn: "i_pm_pool_code");
                // pm_project_batch_code is optional and references the structure_code column of
                // i_pm_project_batch_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_i_pm_project_batch_master_pm_project_batch_code",
                    column: x => x.pm_project_batch_code,
                    principalTable: "i_pm_project_batch_master",
                    principalColumn: "structure_code");
                // pm_station_code is optional and must match an i_pm_station_master_code when
                // given.
                table.ForeignKey(
                    name: "FK_ledger_entry_i_pm_station_master_pm_station_code",
                    column: x => x.pm_station_code,
                    principalTable: "i_pm_station_master",
                    principalColumn: "i_pm_station_master_code");
                // journal_type_id links each ledger entry to a journal_type row created at the
                // start of Up. It is non-nullable, so journal types must be inserted before the
                // entries that use them, and Down must drop ledger_entry before journal_type.
                table.ForeignKey(
                    name: "FK_ledger_entry_journal_type_journal_type_id",
                    column: x => x.journal_type_id,
                    principalTable: "journal_type",
                    principalColumn: "id_journal_type");
                // pm_planner_work_category_code is optional and is checked against
                // pm_planner_work_category_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_pm_planner_work_category_master_pm_planner_wo~",
                    column: x => x.pm_planner_work_category_code,
                    principalTable: "pm_planner_work_category_master",
                    principalColumn: "pm_planner_work_category_master_code");
                // pm_project_priority_code is checked against pm_project_priority_master when set.
                // pm_call_priority_code has no such constraint.
                table.ForeignKey(
                    name: "FK_ledger_entry_pm_project_priority_master_pm_project_priorit~",
                    column: x => x.pm_project_priority_code,
                    principalTable: "pm_project_priority_master",
                    principalColumn: "pm_project_priority_master_code");
                // pm_work_category_group_code is optional and references
                // pm_work_category_group_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_pm_work_category_group_master_pm_work_categor~",
                    column: x => x.pm_work_category_group_code,
                    principalTable: "pm_work_category_group_master",
                    principalColumn: "pm_work_category_group_master_code");
                // pm_work_category_code is optional and references the
                // i_pm_work_category_master_code column of pm_work_category_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_pm_work_category_master_pm_work_category_code",
                    column: x => x.pm_work_category_code,
                    principalTable: "pm_work_category_master",
                    principalColumn: "i_pm_work_category_master_code");
                // pm_work_failure_code is optional and must exist in pm_work_failure_master when
                // given.
                table.ForeignKey(
                    name: "FK_ledger_entry_pm_work_failure_master_pm_work_failure_code",
                    column: x => x.pm_work_failure_code,
                    principalTable: "pm_work_failure_master",
                    principalColumn: "pm_work_failure_master_code");
                // project_work_category_group_code is optional and references
                // project_work_category_group_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_project_work_category_group_master_project_wo~",
                    column: x => x.project_work_category_group_code,
                    principalTable: "project_work_category_group_master",
                    principalColumn: "project_work_category_group_master_code");
                // project_work_category_code is optional and references
                // project_work_category_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_project_work_category_master_project_work_cat~",
                    column: x => x.project_work_category_code,
                    principalTable: "project_work_category_master",
                    principalColumn: "project_work_category_master_code");
                // asset_business_location is one of six non-nullable asset columns that all
                // reference the same id_asset column of ssb_asset_master: business location,
                // location, two dimensions and two funds. Each must hold a value present there, so
                // a ledger entry cannot be stored without all six.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_asset_master_asset_business_location_max_~",
                    column: x => x.asset_business_location,
                    principalTable: "ssb_asset_master",
                    principalColumn: "id_asset");
                // asset_dimension_1_code references ssb_asset_master.id_asset, like the other five
                // asset columns.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_asset_master_asset_dimension_1_code_max_i~",
                    column: x => x.asset_dimension_1_code,
                    principalTable: "ssb_asset_master",
                    principalColumn: "id_asset");
                // asset_dimension_2_code is also checked against ssb_asset_master.id_asset.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_asset_master_asset_dimension_2_code_max_i~",
                    column: x => x.asset_dimension_2_code,
                    principalTable: "ssb_asset_master",
                    principalColumn: "id_asset");
                // asset_fund_1_code must match an id_asset in ssb_asset_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_asset_master_asset_fund_1_code_max_id_asset",
                    column: x => x.asset_fund_1_code,
                    principalTable: "ssb_asset_master",
                    principalColumn: "id_asset");
                // asset_fund_2_code must match an id_asset in ssb_asset_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_asset_master_asset_fund_2_code_max_id_asset",
                    column: x => x.asset_fund_2_code,
                    principalTable: "ssb_asset_master",
                    principalColumn: "id_asset");
                // asset_location completes the six references to ssb_asset_master.id_asset.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_asset_master_asset_location_max_id_asset",
                    column: x => x.asset_location,
                    principalTable: "ssb_asset_master",
                    principalColumn: "id_asset");
                // asset_group_identifier is non-nullable and must match an asset_model_master_code
                // in ssb_asset_model_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_asset_model_master_asset_group_identifier",
                    column: x => x.asset_group_identifier,
                    principalTable: "ssb_asset_model_master",
                    principalColumn: "asset_model_master_code");
                // customer_id is a non-nullable integer checked against
                // ssb_customer_master.customer_code, so every ledger entry must reference an
                // existing customer.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_customer_master_customer_id",
                    column: x => x.customer_id,
                    principalTable: "ssb_customer_master",
                    principalColumn: "customer_code");
                // gst_vendor is nullable and references i_company_structure.structure_code, the
                // same target as pm_project_code, whatever the constraint name suggests.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_department_master_gst_vendor",
                    column: x => x.gst_vendor,
                    principalTable: "i_company_structure",
                    principalColumn: "structure_code");
                // gst_place_of_supply is nullable and references
                // ssb_gst_buinessposting_group_master.gst_buinessposting_group_master_code.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_gst_buinessposting_group_master_gst_place_~",
                    column: x => x.gst_place_of_supply,
                    principalTable: "ssb_gst_buinessposting_group_master",
                    principalColumn: "gst_buinessposting_group_master_code");
                // gst_premium_ext_ref_no is nullable and references the same posting group column
                // as gst_place_of_supply.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_gst_buinessposting_group_master_gst_premium~",
                    column: x => x.gst_premium_ext_ref_no,
                    principalTable: "ssb_gst_buinessposting_group_master",
                    principalColumn: "gst_buinessposting_group_master_code");
                // project_identifier is non-nullable and must exist as an id_project in
                // ssb_project_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_project_master_project_identifier_max_id_~",
                    column: x => x.project_identifier,
                    principalTable: "ssb_project_master",
                    principalColumn: "id_project");
                // staff_id is a non-nullable integer, so every ledger entry must name an existing
                // staff_code in ssb_staff_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_staff_master_staff_id",
                    column: x => x.staff_id,
                    principalTable: "ssb_staff_master",
                    principalColumn: "staff_code");
                // wo_series_code is optional and references ssb_work_order_series_type_master when
                // set.
                table.ForeignKey(
                    name: "FK_ledger_entry_ssb_work_order_series_type_master_wo_series_c~",
                    column: x => x.wo_series_code,
                    principalTable: "ssb_work_order_series_type_master",
                    principalColumn: "ssb_work_order_series_type_master_code");
                // supplier_id is non-nullable, so every entry must also reference an existing
                // supplier_code in supplier_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_supplier_master_supplier_id",
                    column: x => x.supplier_id,
                    principalTable: "supplier_master",
                    principalColumn: "supplier_code");
                // tds_slab_code is optional and, when given, must match a tax_slab_master_code.
                table.ForeignKey(
                    name: "FK_ledger_entry_tax_slab_master_tds_slab_code",
                    column: x => x.tds_slab_code,
                    principalTable: "tax_slab_master",
                    principalColumn: "tax_slab_master_code");
                // tds_section_code is optional and, when given, must match a tax_type_master_code
                // in tax_type_master.
                table.ForeignKey(
                    name: "FK_ledger_entry_tax_type_master_tds_section_code",
                    column: x => x.tds_section_code,
                    principalTable: "tax_type_master",
                    principalColumn: "tax_type_master_code");
            });
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // ledger_entry goes first because its foreign key references journal_type. PostgreSQL
        // refuses to drop a table that another table's foreign key still references unless CASCADE
        // is used. Dropping ledger_entry also removes all 40 of its foreign key constraints.
        migrationBuilder.DropTable(
            name: "ledger_entry");

        // Once ledger_entry is gone, nothing created here references journal_type, so it can be
        // dropped. All journal type rows are lost.
        migrationBuilder.DropTable(
            name: "journal_type");

        // ledger_entry_category_allocation has no foreign keys, so its position in this sequence
        // does not matter.
        migrationBuilder.DropTable(
            name: "ledger_entry_category_allocation");

        // Dropping ledger_entry_charge_temp removes only its own constraints; the master tables it
        // referenced stay in place.
        migrationBuilder.DropTable(
            name: "ledger_entry_charge_temp");

        // ledger_entry_security_temp is dropped last. Its references to
        // bank_transaction_reference, currency_master and security_hold_refund_type go with it.
        migrationBuilder.DropTable(
            name: "ledger_entry_security_temp");
    }
}
