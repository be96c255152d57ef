/*
 * Defines a PostgreSQL schema migration built with Entity Framework Core. Up first makes
 * bookkeeping.joborder_new.quotedcost a nullable numeric(19,4), then creates cabinet_spacing and
 * cabinet_spacing_history in the manufacturing schema and sales_lead and sales_lead_history in the
 * sales schema, then indexes the foreign-key columns of sales_lead. Each history table repeats its
 * live table's columns, but its id is not generated, a composite key of revision_id and id
 * replaces the single-column key, and it declares no foreign keys. Down drops the four tables and
 * then turns quotedcost back into a non-null numeric column, so the two methods mirror each other
 * step for step.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Cabinet_and_Sales_Lead_tables : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// Applies the schema changes in order: the column change on an existing table, then the
        /// four new tables, then the indexes. The indexes depend on sales_lead, so they must stay
        /// after its CreateTable.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Changes the column from not-null with no precision to nullable with precision 19 and
            // scale 4. That allows 15 digits before the decimal point and 4 after. PostgreSQL
            // rounds an existing value such as 12.345678 to 12.3457 when the type changes. It
            // rejects any value with more than 15 integer digits, which makes the whole migration
            // fail.
            migrationBuilder.AlterColumn<decimal>(
                name: "quotedcost",
                schema: "bookkeeping",
                table: "joborder_new",
                type: "numeric",
                precision: 19,
                scale: 4,
                nullable: true,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            // Creates the live spacing table. Its id uses identity-by-default, so PostgreSQL
            // assigns the next number when an insert omits id but still accepts an explicit value.
            // The char columns map to character(1), which holds exactly one blank-padded
            // character. Every measurement is an unconstrained nullable numeric, so any scale is
            // stored as given.
            migrationBuilder.CreateTable(
                name: "cabinet_spacing",
                schema: "manufacturing",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    spacing_type = table.Column<char>(type: "character(1)", nullable: true),
                    top_height = table.Column<decimal>(type: "numeric", nullable: true),
                    middle_height = table.Column<decimal>(type: "numeric", nullable: true),
                    bottom_height = table.Column<decimal>(type: "numeric", nullable: true),
                    above_microwave_opening = table.Column<decimal>(type: "numeric", nullable: true),
                    above_microwave_opening_w_nconstr = table.Column<decimal>(type: "numeric", nullable: true),
                    above_microwave_opening_width = table.Column<decimal>(type: "numeric", nullable: true),
                    base_sink_front = table.Column<decimal>(type: "numeric", nullable: true),
                    base_sink_front_w_nconstruction = table.Column<decimal>(type: "numeric", nullable: true),
                    base_sink_width = table.Column<decimal>(type: "numeric", nullable: true),
                    wall_brand = table.Column<char>(type: "character(1)", nullable: true)
                },
                constraints: table =>
                {
                });

            // Creates the spacing history table with the same data columns as cabinet_spacing.
            // Here id is a plain integer with no value generation, so whatever writes history rows
            // must supply both id and revision_id.
            migrationBuilder.CreateTable(
                name: "cabinet_spacing_history",
                schema: "manufacturing",
                columns: table => new
                {
                    revision_id = table.Column<int>(type: "integer", nullable: false),
                    id = table.Column<int>(type: "integer", nullable: false),
                    spacing_type = table.Column<char>(type: "character(1)", nullable: true),
                    top_height = table.Column<decimal>(type: "numeric", nullable: true),
                    middle_height = table.Column<decimal>(type: "numeric", nullable: true),
                    bottom_height = table.Column<decimal>(type: "numeric", nullable: true),
                    above_microwave_opening = table.Column<decimal>(type: "numeric", nullable: true),
                    above_microwave_opening_w_nconstr = table.Column<decimal>(type: "numeric", nullable: true),
                    above_microwave_opening_width = table.Column<decimal>(type: "numeric", nullable: true),
                    base_sink_front = table.Column<decimal>(type: "numeric", nullable: true),
                    base_sink_front_w_nconstruction = table.Column<decimal>(type: "numeric", nullable: true),
                    base_sink_width = table.Column<decimal>(type: "numeric", nullable: true),
                    wall_brand = table.Column<char>(type: "character(1)", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key allows many rows per id as long as each has a different
                    // revision_id. It rejects a second row with the same revision_id and id pair.
                    // Because revision_id is the leading key column, the key's index does not
                    // serve lookups by id alone efficiently.
                    table.PrimaryKey("cabinet_spacing_history_pkey", x => new { x.revision_id, x.id });
                });

            // Creates the live sales lead table. Its id uses identity-by-default, like
            // cabinet_spacing. The varchar(512) columns make PostgreSQL reject longer strings with
            // an error instead of truncating them, and module_status_code_code has a limit of 50.
            // The text columns have no length limit. No foreign key is declared for
            // module_reason_list_id, module_lead_source_list_id, module_lead_source_list_id1,
            // module_source_id or dealer_source_id, so the database does not check their values.
            // The not-null integer columns setup_step, module_source_id and dealer_source_id have
            // no default here, so inserts must provide them.
            migrationBuilder.CreateTable(
                name: "sales_lead",
                schema: "sales",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    client_id = table.Column<int>(type: "integer", nullable: false),
                    system_id = table.Column<int>(type: "integer", nullable: true),
                    created_by_user_id = table.Column<int>(type: "integer", nullable: false),
                    created_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    quote_name = table.Column<string>(type: "text", nullable: true),
                    project_manager = table.Column<string>(type: "text", nullable: true),
                    project_manager_contact = table.Column<string>(type: "text", nullable: true),
                    opened_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    order_placed_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    media = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    ad_type = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    lead_source = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    primary_salesperson = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    update_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    update_user_id = table.Column<int>(type: "integer", nullable: true),
                    preferred_contact = table.Column<string>(type: "text", nullable: true),
                    company_name = table.Column<string>(type: "text", nullable: true),
                    contact_name = table.Column<string>(type: "text", nullable: true),
                    job_type = table.Column<string>(type: "text", nullable: true),
                    address_line1 = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    address_line2 = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    city = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    state = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    zip_code = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    work_phone = table.Column<string>(type: "text", nullable: true),
                    cell_phone = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    setup_step = table.Column<int>(type: "integer", nullable: false),
                    measuring_notes = table.Column<string>(type: "text", nullable: true),
                    attachment = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    quote_amount = table.Column<decimal>(type: "numeric", nullable: true),
                    win_loss_reason = table.Column<string>(type: "text", nullable: true),
                    module_reason_list_id = table.Column<int>(type: "integer", nullable: true),
                    reason_details = table.Column<string>(type: "text", nullable: true),
                    loss_wood_color = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    loss_farrow_wheel_color = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    loss_wall_color = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    loss_budget = table.Column<decimal>(type: "numeric", nullable: true),
                    module_status_code_code = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    client_contact_id = table.Column<int>(type: "integer", nullable: true),
                    module_lead_source_list_id = table.Column<int>(type: "integer", nullable: true),
                    module_lead_source_list_id1 = table.Column<int>(type: "integer", nullable: true),
                    project_manager_user_id = table.Column<int>(type: "integer", nullable: false),
                    salesperson_user_id = table.Column<int>(type: "integer", nullable: false),
                    win_lose_by_user_id = table.Column<int>(type: "integer", nullable: false),
                    notes = table.Column<string>(type: "text", nullable: true),
                    notes_count = table.Column<int>(type: "integer", nullable: true),
                    appointments_count = table.Column<int>(type: "integer", nullable: true),
                    active = table.Column<bool>(type: "boolean", nullable: true),
                    module_source_id = table.Column<int>(type: "integer", nullable: false),
                    dealer_source_id = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // Names the primary key pk_sales_lead on id. The history table instead uses a
                    // composite key named sales_lead_history_pkey.
                    table.PrimaryKey("pk_sales_lead", x => x.id);
                    // client_id is not nullable, so every lead must point at an existing
                    // sales.client row. No onDelete action is given, so EF uses NO ACTION, and
                    // deleting a client that still has leads fails.
                    table.ForeignKey(
                        name: "fk_sales_lead_client_clientid",
                        column: x => x.client_id,
                        principalSchema: "sales",
                        principalTable: "client",
                        principalColumn: "id");
                    // client_contact_id is nullable. A null value skips the check; a non-null
                    // value must match a sales.client_contact id.
                    table.ForeignKey(
                        name: "fk_sales_lead_client_contact_client_contactid",
                        column: x => x.client_contact_id,
                        principalSchema: "sales",
                        principalTable: "client_contact",
                        principalColumn: "id");
                    // This reference crosses schemas: the lead lives in sales while the referenced
                    // system table is in bookkeeping. system_id is nullable, so leads without a
                    // system are allowed.
                    table.ForeignKey(
                        name: "fk_sales_lead_system_systemid",
                        column: x => x.system_id,
                        principalSchema: "bookkeeping",
                        principalTable: "system",
                        principalColumn: "id");
                    // The first of five references to sales.users. created_by_user_id is not
                    // nullable, so every lead needs an existing user id here, and that user cannot
                    // be deleted while the lead remains.
                    table.ForeignKey(
                        name: "fk_sales_lead_users_created_by_userid",
                        column: x => x.created_by_user_id,
                        principalSchema: "sales",
                        principalTable: "users",
                        principalColumn: "id");
                    // project_manager_user_id is not nullable, so an insert without a valid user
                    // id fails. That holds even though project_manager and project_manager_contact
                    // are free-text columns on the same row.
                    table.ForeignKey(
                        name: "fk_sales_lead_users_project_manager_userid",
                        column: x => x.project_manager_user_id,
                        principalSchema: "sales",
                        principalTable: "users",
                        principalColumn: "id");
                    // salesperson_user_id is not nullable and separate from the free-text
                    // primary_salesperson column. Only this integer column is checked against
                    // sales.users.
                    table.ForeignKey(
                        name: "fk_sales_lead_users_salespersonuserid",
                        column: x => x.salesperson_user_id,
                        principalSchema: "sales",
                        principalTable: "users",
                        principalColumn: "id");
                    // update_user_id is the only nullable user reference, so a lead that has never
                    // been updated can leave it null.
                    table.ForeignKey(
                        name: "fk_sales_lead_users_update_userid",
                        column: x => x.update_user_id,
                        principalSchema: "sales",
                        principalTable: "users",
                        principalColumn: "id");
                    // win_lose_by_user_id is not nullable, so even a lead with no win or loss
                    // recorded must reference an existing user.
                    table.ForeignKey(
                        name: "fk_sales_lead_users_win_lose_by_userid",
                        column: x => x.win_lose_by_user_id,
                        principalSchema: "sales",
                        principalTable: "users",
                        principalColumn: "id");
                });

            // Creates the sales lead history table, which copies every sales_lead column,
            // including the not-null ones. A history row therefore needs the same required values
            // as a live row. No foreign keys are declared, so history rows can keep user, client
            // or system ids even after those rows are removed.
            migrationBuilder.CreateTable(
                name: "sales_lead_history",
                schema: "sales",
                columns: table => new
                {
                    revision_id = table.Column<int>(type: "integer", nullable: false),
                    id = table.Column<int>(type: "integer", nullable: false),
                    client_id = table.Column<int>(type: "integer", nullable: false),
                    system_id = table.Column<int>(type: "integer", nullable: true),
                    created_by_user_id = table.Column<int>(type: "integer", nullable: false),
                    created_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    quote_name = table.Column<string>(type: "text", nullable: true),
                    project_manager = table.Column<string>(type: "text", nullable: true),
                    project_manager_contact = table.Column<string>(type: "text", nullable: true),
                    opened_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    order_placed_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    media = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    ad_type = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    lead_source = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    primary_salesperson = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    update_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    update_user_id = table.Column<int>(type: "integer", nullable: true),
                    preferred_contact = table.Column<string>(type: "text", nullable: true),
                    company_name = table.Column<string>(type: "text", nullable: true),
                    contact_name = table.Column<string>(type: "text", nullable: true),
                    job_type = table.Column<string>(type: "text", nullable: true),
                    address_line1 = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    address_line2 = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    city = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    state = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    zip_code = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    work_phone = table.Column<string>(type: "text", nullable: true),
                    cell_phone = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    setup_step = table.Column<int>(type: "integer", nullable: false),
                    measuring_notes = table.Column<string>(type: "text", nullable: true),
                    attachment = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    quote_amount = table.Column<decimal>(type: "numeric", nullable: true),
                    win_loss_reason = table.Column<string>(type: "text", nullable: true),
                    module_reason_list_id = table.Column<int>(type: "integer", nullable: true),
                    reason_details = table.Column<string>(type: "text", nullable: true),
                    loss_wood_color = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    loss_farrow_wheel_color = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    loss_wall_color = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    loss_budget = table.Column<decimal>(type: "numeric", nullable: true),
                    module_status_code_code = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    client_contact_id = table.Column<int>(type: "integer", nullable: true),
                    module_lead_source_list_id = table.Column<int>(type: "integer", nullable: true),
                    module_lead_source_list_id1 = table.Column<int>(type: "integer", nullable: true),
                    project_manager_user_id = table.Column<int>(type: "integer", nullable: false),
                    salesperson_user_id = table.Column<int>(type: "integer", nullable: false),
                    win_lose_by_user_id = table.Column<int>(type: "integer", nullable: false),
                    notes = table.Column<string>(type: "text", nullable: true),
                    notes_count = table.Column<int>(type: "integer", nullable: true),
                    appointments_count = table.Column<int>(type: "integer", nullable: true),
                    active = table.Column<bool>(type: "boolean", nullable: true),
                    module_source_id = table.Column<int>(type: "integer", nullable: false),
                    dealer_source_id = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // Like cabinet_spacing_history, rows are keyed by the pair of revision_id and
                    // id, so one lead can have many stored revisions.
                    table.PrimaryKey("sales_lead_history_pkey", x => new { x.revision_id, x.id });
                });

            // PostgreSQL does not index referencing columns automatically. Each of the eight
            // indexes that follow covers exactly one of the eight foreign-key columns of
            // sales_lead. They speed joins on these columns and the checks run when a referenced
            // row is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_sales_lead_client_contact_id",
                schema: "sales",
                table: "sales_lead",
                column: "client_contact_id");

            // Covers client_id, which is used by the fk_sales_lead_client_clientid check when a
            // client row is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_sales_lead_client_id",
                schema: "sales",
                table: "sales_lead",
                column: "client_id");

            // Covers created_by_user_id. Each of the five user references gets its own index,
            // because a composite index would not serve lookups on its later columns alone.
            migrationBuilder.CreateIndex(
                name: "ix_sales_lead_created_by_user_id",
                schema: "sales",
                table: "sales_lead",
                column: "created_by_user_id");

            // Covers project_manager_user_id for the fk_sales_lead_users_project_manager_userid
            // reference.
            migrationBuilder.CreateIndex(
                name: "ix_sales_lead_project_manager_user_id",
                schema: "sales",
                table: "sales_lead",
                column: "project_manager_user_id");

            // Covers salesperson_user_id for the fk_sales_lead_users_salespersonuserid reference.
            migrationBuilder.CreateIndex(
                name: "ix_sales_lead_salesperson_user_id",
                schema: "sales",
                table: "sales_lead",
                column: "salesperson_user_id");

            // Covers system_id, the cross-schema reference into bookkeeping.system. Null values
            // are also stored in the index.
            migrationBuilder.CreateIndex(
                name: "ix_sales_lead_system_id",
                schema: "sales",
                table: "sales_lead",
                column: "system_id");

            // Covers update_user_id, the nullable user reference.
            migrationBuilder.CreateIndex(
                name: "ix_sales_lead_update_user_id",
                schema: "sales",
                table: "sales_lead",
                column: "update_user_id");

            // Covers win_lose_by_user_id, the last of the eight foreign-key columns.
            migrationBuilder.CreateIndex(
                name: "ix_sales_lead_win_lose_by_user_id",
                schema: "sales",
                table: "sales_lead",
                column: "win_lose_by_user_id");
        }

        /// <summary>
        /// Reverses Up. The indexes need no separate drop because dropping sales_lead removes them
        /// together with its foreign keys. The four new tables do not reference each other, so
        /// their drop order is not constrained by constraints declared in this migration.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table deletes all spacing rows. Running Down loses that data
            // permanently.
            migrationBuilder.DropTable(
                name: "cabinet_spacing",
                schema: "manufacturing");

            // Deletes every stored spacing revision along with the table.
            migrationBuilder.DropTable(
                name: "cabinet_spacing_history",
                schema: "manufacturing");

            // Dropping sales_lead also removes its primary key, its eight foreign keys and its
            // eight indexes, which leaves the referenced client, user and system tables unchanged.
            migrationBuilder.DropTable(
                name: "sales_lead",
                schema: "sales");

            // Deletes all lead revisions. No live table depends on this one, so it can be dropped
            // last among the four.
            migrationBuilder.DropTable(
                name: "sales_lead_history",
                schema: "sales");

            // Restores quotedcost as non-null numeric. Precision and scale are not given, so the
            // column goes back to unconstrained numeric, and values already rounded to 4 decimals
            // stay rounded. The 0 default applies to inserts that omit the column. Rows that still
            // hold null at this point can block the NOT NULL change.
            migrationBuilder.AlterColumn<decimal>(
                name: "quotedcost",
                schema: "bookkeeping",
                table: "joborder_new",
                type: "numeric",
                nullable: false,
                defaultValue: 0m,
                oldClrType: typeof(decimal),
                oldType: "numeric",
                oldNullable: true);
        }
    }
}
