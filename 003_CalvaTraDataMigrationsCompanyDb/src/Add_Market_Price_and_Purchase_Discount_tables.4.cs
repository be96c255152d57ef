/*
 * Defines an Entity Framework Core migration for the company database that creates five tables in
 * the navigator schema on PostgreSQL through Npgsql in Up, and drops them again in Down. Every
 * table gets an integer identity primary key. All other columns are nullable except two in the
 * statuses table: its history link and version. Foreign keys tie the new tables to tables this
 * migration does not create, and one links the statuses table to the rates history table, so Up
 * must create history before statuses and Down must drop statuses before history. Every foreign
 * key uses Restrict, so a referenced row cannot be deleted while rows here still point at it.
 */
using System;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221028193124_Add_Market_Price_and_Purchase_Discount_tables")]
    public partial class Add_Market_Price_and_Purchase_Discount_tables : Migration
    {
        /// <summary>
        /// Runs when the migration is applied, executing the five CreateTable calls in the order
        /// written. Order matters only where one new table references another:
        /// market_price_bet1_discharges_for_rates_history must exist before its statuses table.
        /// Some referenced tables are not created here: attribute_transactions, career_division,
        /// discharge_work, discharge_work_capacity, discharge_work_rating_res, okdp and okpdtr.
        /// Applying this therefore fails if any of them is missing from the navigator schema.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Wide table of nullable numeric and integer figures keyed by id; apart from id no
            // column carries a constraint, so any mix of nulls is accepted. The numeric columns
            // have no precision or scale, so PostgreSQL stores each value exactly as given, and EF
            // maps them to decimal.
            migrationBuilder.CreateTable(
                name: "att_type_periodic_settlements",
                schema: "navigator",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    int_int1 = table.Column<decimal>(type: "numeric", nullable: true),
                    plandaysabsence = table.Column<decimal>(type: "numeric", nullable: true),
                    plandaysmissed = table.Column<decimal>(type: "numeric", nullable: true),
                    plandaystochevron = table.Column<decimal>(type: "numeric", nullable: true),
                    plandayspresence = table.Column<decimal>(type: "numeric", nullable: true),
                    plandayswork = table.Column<int>(type: "integer", nullable: true),
                    fact = table.Column<decimal>(type: "numeric", nullable: true),
                    factdaystocavrez = table.Column<decimal>(type: "numeric", nullable: true),
                    factdaystotabel = table.Column<decimal>(type: "numeric", nullable: true),
                    expfacttoplan = table.Column<decimal>(type: "numeric", nullable: true),
                    expfacttofact = table.Column<decimal>(type: "numeric", nullable: true),
                    discountfacttofact = table.Column<decimal>(type: "numeric", nullable: true),
                    expfacttofactgor = table.Column<decimal>(type: "numeric", nullable: true),
                    expfacttofactgh = table.Column<decimal>(type: "numeric", nullable: true),
                    discountfacttofactgor = table.Column<decimal>(type: "numeric", nullable: true),
                    discountfacttofactgh = table.Column<decimal>(type: "numeric", nullable: true),
                    expfacttofact_clean = table.Column<decimal>(type: "numeric", nullable: true),
                    discountfacttofact_clean = table.Column<decimal>(type: "numeric", nullable: true),
                    expfacttofacthb = table.Column<decimal>(type: "numeric", nullable: true),
                    expfacttofacthbgor = table.Column<decimal>(type: "numeric", nullable: true),
                    expfacttofacthbgh = table.Column<decimal>(type: "numeric", nullable: true),
                    discountfacttofacthb = table.Column<decimal>(type: "numeric", nullable: true),
                    discountfacttofacthbgor = table.Column<decimal>(type: "numeric", nullable: true),
                    discountfacttofacthbgh = table.Column<decimal>(type: "numeric", nullable: true),
                    rawfacttopaying_day = table.Column<decimal>(type: "numeric", nullable: true),
                    rawfacttopaying_day_shift = table.Column<decimal>(type: "numeric", nullable: true),
                    rawfacttopaying_hour = table.Column<decimal>(type: "numeric", nullable: true),
                    rawfacttopaying_hour_shift = table.Column<decimal>(type: "numeric", nullable: true),
                    typecoef_day = table.Column<decimal>(type: "numeric", nullable: true),
                    typecoef_day_shift = table.Column<decimal>(type: "numeric", nullable: true),
                    typecoef_hour = table.Column<decimal>(type: "numeric", nullable: true),
                    typecoef_hour_shift = table.Column<decimal>(type: "numeric", nullable: true),
                    column_gw = table.Column<decimal>(type: "numeric", nullable: true),
                    column_gx = table.Column<decimal>(type: "numeric", nullable: true),
                    fact_hat = table.Column<decimal>(type: "numeric", nullable: true),
                    reqday = table.Column<decimal>(type: "numeric", nullable: true),
                    reqday_day = table.Column<decimal>(type: "numeric", nullable: true),
                    reqday_part = table.Column<decimal>(type: "numeric", nullable: true),
                    reqday_night = table.Column<decimal>(type: "numeric", nullable: true),
                    reqday_hol = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkday_all = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkday_day = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkday_part = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkday_night = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkday_hol = table.Column<decimal>(type: "numeric", nullable: true),
                    reqhour_all = table.Column<decimal>(type: "numeric", nullable: true),
                    reqhour_dayh = table.Column<decimal>(type: "numeric", nullable: true),
                    reqhour_parth = table.Column<decimal>(type: "numeric", nullable: true),
                    reqhour_nighth = table.Column<decimal>(type: "numeric", nullable: true),
                    reqhour_holh = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkhour = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkhour_day = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkhour_part = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkhour_night = table.Column<decimal>(type: "numeric", nullable: true),
                    wrkhour_hol = table.Column<decimal>(type: "numeric", nullable: true),
                    coef_check = table.Column<decimal>(type: "numeric", nullable: true),
                    discount_all = table.Column<decimal>(type: "numeric", nullable: true),
                    num_level = table.Column<decimal>(type: "numeric", nullable: true),
                    num_sublevel = table.Column<decimal>(type: "numeric", nullable: true),
                    settlement_fact_payday_hour = table.Column<decimal>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key column is also the foreign key, so each row shares its id
                    // with one attribute_transactions row, and there can be at most one row here
                    // per such row. Because id is also an identity column, an insert succeeds only
                    // if the id, whether supplied or generated, matches an existing
                    // attribute_transactions id.
                    table.ForeignKey(
                        name: "fkatts_periodic_settlements",
                        column: x => x.id,
                        principalSchema: "navigator",
                        principalTable: "attribute_transactions",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Declared after the foreign key, but the order of constraints inside this
                    // lambda does not change the resulting schema; both constraints sit on the
                    // same id column.
                    table.PrimaryKey("att_type_periodic_settlements_pkey", x => x.id);
                });

            // Rates table with six optional links to other tables. Strings are bounded varchar, so
            // PostgreSQL rejects rather than truncates a norm_type, status or row_type longer than
            // 255 characters, or an hrank longer than 40. created_at and updated_at have no
            // default, so they stay null unless the writer sets them.
            migrationBuilder.CreateTable(
                name: "market_price_bet1_discharges_for_rates",
                schema: "navigator",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    division_id = table.Column<int>(type: "integer", nullable: true),
                    period = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_id = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_capacity = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_rating_id = table.Column<int>(type: "integer", nullable: true),
                    norm_type = table.Column<string>(type: "varchar(255)", nullable: true),
                    status = table.Column<string>(type: "varchar(255)", nullable: true),
                    row_type = table.Column<string>(type: "varchar(255)", nullable: true),
                    ukgps = table.Column<int>(type: "integer", nullable: true),
                    oksm = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_capacity_n = table.Column<int>(type: "integer", nullable: true),
                    value_type = table.Column<int>(type: "integer", nullable: true),
                    value = table.Column<decimal>(type: "numeric", nullable: true),
                    created_at = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    updated_at = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    hrank = table.Column<string>(type: "varchar(40)", nullable: true)
                },
                constraints: table =>
                {
                    // Primary key on the identity id; PostgreSQL assigns the next value when an
                    // insert omits id.
                    table.PrimaryKey("market_price_bet1_discharges_for_rates_pkey", x => x.id);
                    // A null division_id skips this check. A value such as 7 requires
                    // career_division row 7 to exist, and under Restrict that row cannot be
                    // deleted while this row still points at it.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrates_career_division",
                        column: x => x.division_id,
                        principalSchema: "navigator",
                        principalTable: "career_division",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Links discharge_work_id to discharge_work, with the same rules: null skips
                    // the check and Restrict blocks deleting the referenced row.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrates_discharge_work",
                        column: x => x.discharge_work_id,
                        principalSchema: "navigator",
                        principalTable: "discharge_work",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // The capacity link is on discharge_work_capacity_n, not on
                    // discharge_work_capacity; the latter is a plain integer column with no
                    // constraint here, so any value is accepted in it.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrates_discharge_work_capacity",
                        column: x => x.discharge_work_capacity_n,
                        principalSchema: "navigator",
                        principalTable: "discharge_work_capacity",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // discharge_work_rating_id must be null or match an existing
                    // discharge_work_rating_res id.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrates_discharge_work_rating_res",
                        column: x => x.discharge_work_rating_id,
                        principalSchema: "navigator",
                        principalTable: "discharge_work_rating_res",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // This key pairs column oksm with table okdp, and the next pairs ukgps with
                    // okpdtr, so these column names do not match the tables they point at.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrates_okdp",
                        column: x => x.oksm,
                        principalSchema: "navigator",
                        principalTable: "okdp",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // ukgps must hold null or an existing okpdtr id.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrates_okpdtr",
                        column: x => x.ukgps,
                        principalSchema: "navigator",
                        principalTable: "okpdtr",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Repeats every column of market_price_bet1_discharges_for_rates with the same types
            // and nullability, and adds updated_by, sourcedeleted, sourcecreatedat and
            // sourceupdatedat. No column here references the rates table itself, so history rows
            // do not depend on rates rows, and deleting a rates row is not blocked by them.
            // updated_by has no foreign key.
            migrationBuilder.CreateTable(
                name: "market_price_bet1_discharges_for_rates_history",
                schema: "navigator",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    division_id = table.Column<int>(type: "integer", nullable: true),
                    period = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_id = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_capacity = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_rating_id = table.Column<int>(type: "integer", nullable: true),
                    norm_type = table.Column<string>(type: "varchar(255)", nullable: true),
                    status = table.Column<string>(type: "varchar(255)", nullable: true),
                    row_type = table.Column<string>(type: "varchar(255)", nullable: true),
                    ukgps = table.Column<int>(type: "integer", nullable: true),
                    oksm = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_capacity_n = table.Column<int>(type: "integer", nullable: true),
                    value_type = table.Column<int>(type: "integer", nullable: true),
                    value = table.Column<decimal>(type: "numeric", nullable: true),
                    created_at = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    updated_at = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    hrank = table.Column<string>(type: "varchar(40)", nullable: true),
                    updated_by = table.Column<int>(type: "integer", nullable: true),
                    sourcedeleted = table.Column<bool>(type: "boolean", nullable: true),
                    sourcecreatedat = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    sourceupdatedat = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // Its id is the target of the statuses table's foreign key, which is why this
                    // table is created before that one.
                    table.PrimaryKey("market_price_bet1_discharges_for_rates_history_pkey", x => x.id);
                    // Repeats the rates table's six links under its own constraint names, so a
                    // history row also blocks deleting the career_division, discharge_work and
                    // other rows it references.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrateshistory_career_division",
                        column: x => x.division_id,
                        principalSchema: "navigator",
                        principalTable: "career_division",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Same discharge_work link as in the rates table.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrateshistory_discharge_work",
                        column: x => x.discharge_work_id,
                        principalSchema: "navigator",
                        principalTable: "discharge_work",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // As in the rates table, the capacity constraint is on
                    // discharge_work_capacity_n, and discharge_work_capacity stays unconstrained.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrateshistory_discharge_work_capacity",
                        column: x => x.discharge_work_capacity_n,
                        principalSchema: "navigator",
                        principalTable: "discharge_work_capacity",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // discharge_work_rating_id must be null or an existing
                    // discharge_work_rating_res id.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrateshistory_discharge_work_rating_res",
                        column: x => x.discharge_work_rating_id,
                        principalSchema: "navigator",
                        principalTable: "discharge_work_rating_res",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // oksm again maps to okdp.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrateshistory_okdp",
                        column: x => x.oksm,
                        principalSchema: "navigator",
                        principalTable: "okdp",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // ukgps again maps to okpdtr; this is the last of the six links.
                    table.ForeignKey(
                        name: "fk_marketdischargesforrateshistory_okpdtr",
                        column: x => x.ukgps,
                        principalSchema: "navigator",
                        principalTable: "okpdtr",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Status rows attached to history rows. The property marketdischargesforrateshistory
            // is stored in the column market_price_bet1_discharges_for_rates_history through the
            // name argument. That column and version are not nullable, so an insert missing either
            // fails. statusname is unbounded text, unlike the varchar columns elsewhere.
            migrationBuilder.CreateTable(
                name: "market_price_bet1_discharges_for_rates_history_statuses",
                schema: "navigator",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    marketdischargesforrateshistory = table.Column<int>(name: "market_price_bet1_discharges_for_rates_history", type: "integer", nullable: false),
                    version = table.Column<int>(type: "integer", nullable: false),
                    hrank = table.Column<string>(type: "varchar(40)", nullable: true),
                    sourcecreatedat = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    sourceupdatedat = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    statusname = table.Column<string>(type: "text", nullable: true),
                    validfrom = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    valueto = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // Primary key on the identity id.
                    table.PrimaryKey("market_price_bet1_discharges_for_rates_history_statuses_pkey", x => x.id);
                    // Required link: since the column is not nullable, every status row must point
                    // at an existing history row. Under Restrict, if history row 3 has two status
                    // rows, both must be removed before row 3 can be deleted.
                    table.ForeignKey(
                        name: "fkmarketdischargesforrateshistorystatmarketdischargesforrateshist",
                        column: x => x.marketdischargesforrateshistory,
                        principalSchema: "navigator",
                        principalTable: "market_price_bet1_discharges_for_rates_history",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Discount coefficients tied to a division and a discharge work. extcode_object is
            // limited to 10 characters and discharge_work_extcode to 40, so longer strings are
            // rejected. coef_discount is unconstrained numeric, so no range is enforced on it.
            migrationBuilder.CreateTable(
                name: "purchase_discount_details",
                schema: "navigator",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    extcode_object = table.Column<string>(type: "varchar(10)", nullable: true),
                    name_object = table.Column<string>(type: "text", nullable: true),
                    date_from = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    division_id = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_id = table.Column<int>(type: "integer", nullable: true),
                    discharge_work_extcode = table.Column<string>(type: "varchar(40)", nullable: true),
                    coef_discount = table.Column<decimal>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key constraint is named pk_purchase_discount_detail, so any
                    // later drop or rename of it must use exactly this name.
                    table.PrimaryKey("pk_purchase_discount_detail", x => x.id);
                    // Both foreign key columns here are nullable, so a row may carry neither link,
                    // one of them, or both.
                    table.ForeignKey(
                        name: "fk_purchasediscountdetails_career_division",
                        column: x => x.division_id,
                        principalSchema: "navigator",
                        principalTable: "career_division",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // When set, discharge_work_id must match an existing discharge_work row, and
                    // Restrict blocks deleting that row while it is referenced.
                    // discharge_work_extcode is stored beside it with no constraint tying the two
                    // together.
                    table.ForeignKey(
                        name: "fk_purchasediscountdetails_discharge_work",
                        column: x => x.discharge_work_id,
                        principalSchema: "navigator",
                        principalTable: "discharge_work",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });
        }

        /// <summary>
        /// Reverses Up by dropping the five tables. PostgreSQL drops a table's own constraints with
        /// it, so only the order between the two linked tables matters. All data in these tables is
        /// lost, and the outside tables they referenced are left as they are.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // att_type_periodic_settlements references only attribute_transactions, so it can be
            // dropped first.
            migrationBuilder.DropTable(
                name: "att_type_periodic_settlements",
                schema: "navigator");

            // Statuses must go before the history table it references; PostgreSQL refuses to drop
            // history while that foreign key remains.
            migrationBuilder.DropTable(
                name: "market_price_bet1_discharges_for_rates_history_statuses",
                schema: "navigator");

            // No table created in Up references purchase_discount_details, so its place in the
            // order is free.
            migrationBuilder.DropTable(
                name: "purchase_discount_details",
                schema: "navigator");

            // No table references the rates table, so it can be dropped at any point.
            migrationBuilder.DropTable(
                name: "market_price_bet1_discharges_for_rates",
                schema: "navigator");

            // Dropped last; by now the statuses table that referenced it is gone.
            migrationBuilder.DropTable(
                name: "market_price_bet1_discharges_for_rates_history",
                schema: "navigator");
        }
    }
}
