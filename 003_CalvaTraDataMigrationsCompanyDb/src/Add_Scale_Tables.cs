/*
 * Creates three standalone PostgreSQL tables for scale data as an Entity Framework Core migration:
 * PLC command targets, inbound weigh tickets and outbound weigh tickets. Up builds each table with
 * a primary key as its only constraint. Down drops the same three tables, so reverting also
 * deletes every row stored in them. No foreign key joins the tables. Each scale_id column is plain
 * nullable text with nothing tying it to the others, so the order of the CreateTable and DropTable
 * calls carries no dependency.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Scale_Tables : Migration
    {
        /// <summary>
        /// Applied when the migration moves the schema forward, and each CreateTable call issues
        /// one CREATE TABLE. The tables start empty, so the NOT NULL integer and numeric columns
        /// need no default values here. Adding such columns to a table that already held rows would
        /// fail without a default.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column in this table is text, including ip and udp_port, so the database
            // accepts any string there, such as a port of "70000" or "abc". Any range or format
            // checking has to happen in the code that writes these rows. The id is also text, and
            // with a default deterministic collation, "Scale1" and "scale1" count as two distinct
            // keys.
            migrationBuilder.CreateTable(
                name: "scale_plc_command",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    ip = table.Column<string>(type: "text", nullable: true),
                    udp_port = table.Column<string>(type: "text", nullable: true),
                    net = table.Column<string>(type: "text", nullable: true),
                    node = table.Column<string>(type: "text", nullable: true),
                    unit = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    scale_id = table.Column<string>(type: "text", nullable: true),
                    gross = table.Column<string>(type: "text", nullable: true),
                    gross_notes = table.Column<string>(type: "text", nullable: true),
                    tare = table.Column<string>(type: "text", nullable: true),
                    tare_notes = table.Column<string>(type: "text", nullable: true),
                    display = table.Column<string>(type: "text", nullable: true),
                    display_notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key constraint is named explicitly, so a later migration that drops or
                    // changes it must refer to pk_scale_plc_command by this exact name.
                    table.PrimaryKey("pk_scale_plc_command", x => x.id);
                });

            // The bigint id has no identity or default annotation in this migration, so the value
            // must be supplied by whatever inserts the row. The weights are non-nullable integers,
            // while each weighing's date and time are split: a nullable timestamp without time
            // zone and a separate free-text time. Because the timestamp carries no time zone, the
            // stored value is exactly what the writer sends, with no conversion on read or write.
            // The four quality values use numeric without precision or scale, so PostgreSQL keeps
            // whatever precision the writer supplies. They are NOT NULL, though, so a missing
            // reading must be written as some number, for example 0.
            migrationBuilder.CreateTable(
                name: "scale_ticket_inbound",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    weigh_master = table.Column<string>(type: "text", nullable: true),
                    seller_name = table.Column<string>(type: "text", nullable: true),
                    seller_address = table.Column<string>(type: "text", nullable: true),
                    seller_zip = table.Column<string>(type: "text", nullable: true),
                    buyer_name = table.Column<string>(type: "text", nullable: true),
                    buyer_address = table.Column<string>(type: "text", nullable: true),
                    buyer_zip = table.Column<string>(type: "text", nullable: true),
                    vehicle_license = table.Column<string>(type: "text", nullable: true),
                    trailer_license = table.Column<string>(type: "text", nullable: true),
                    clean_truck_certifier = table.Column<string>(type: "text", nullable: true),
                    scale_id = table.Column<string>(type: "text", nullable: true),
                    gross_weight = table.Column<int>(type: "integer", nullable: false),
                    gross_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    gross_time = table.Column<string>(type: "text", nullable: true),
                    tare_weight = table.Column<int>(type: "integer", nullable: false),
                    tare_date = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    tare_time = table.Column<string>(type: "text", nullable: true),
                    net_weight = table.Column<int>(type: "integer", nullable: false),
                    driver_on_off = table.Column<string>(type: "text", nullable: true),
                    driver_signature = table.Column<string>(type: "text", nullable: true),
                    po = table.Column<int>(type: "integer", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    in_mill_destination = table.Column<string>(type: "text", nullable: true),
                    vendor_bol = table.Column<string>(type: "text", nullable: true),
                    transport_company = table.Column<string>(type: "text", nullable: true),
                    origin = table.Column<string>(type: "text", nullable: true),
                    vessel_id = table.Column<string>(type: "text", nullable: true),
                    last_hauled = table.Column<string>(type: "text", nullable: true),
                    clean_out_method = table.Column<string>(type: "text", nullable: true),
                    note = table.Column<string>(type: "text", nullable: true),
                    moisture = table.Column<decimal>(type: "numeric", nullable: false),
                    test_weight = table.Column<decimal>(type: "numeric", nullable: false),
                    foreign_matter = table.Column<decimal>(type: "numeric", nullable: false),
                    toxins = table.Column<decimal>(type: "numeric", nullable: false),
                    composed = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key is the only constraint, so nothing at the database level
                    // relates the weights. A row with gross_weight 80000 and tare_weight 30000
                    // could hold net_weight 50000, or any other value, and still be accepted.
                    // Keeping net consistent with gross minus tare is the job of the code that
                    // fills the ticket.
                    table.PrimaryKey("pk_scale_ticket_inbound", x => x.id);
                });

            // Outbound tickets hold two gross/tare weighings, suffixed 1 and 2, each with its own
            // nullable timestamp and text time, but only one net_weight column. Which weighings
            // feed that net value is not fixed by the schema. The st_ columns are fixed slots
            // numbered from zero: nine medication groups of item, amount and expiry (0 to 8), ten
            // spares and ten ingredients (0 to 9), and seven extra items (0 to 6). Supporting one
            // more entry of any kind therefore needs a new migration that adds columns, and all
            // slot values, expiry included, are unchecked text. As in the inbound table, the
            // bigint id has no generation annotation here.
            migrationBuilder.CreateTable(
                name: "scale_ticket_outbound",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    clean_out_method = table.Column<string>(type: "text", nullable: true),
                    scale_id = table.Column<string>(type: "text", nullable: true),
                    weighmaster = table.Column<string>(type: "text", nullable: true),
                    last_hauled = table.Column<string>(type: "text", nullable: true),
                    load_out_bins = table.Column<string>(type: "text", nullable: true),
                    truck = table.Column<string>(type: "text", nullable: true),
                    truck_pockets = table.Column<string>(type: "text", nullable: true),
                    organic = table.Column<string>(type: "text", nullable: true),
                    driver_on_off = table.Column<string>(type: "text", nullable: true),
                    new_data = table.Column<string>(type: "text", nullable: true),
                    item_description = table.Column<string>(type: "text", nullable: true),
                    farm_bin = table.Column<string>(type: "text", nullable: true),
                    ship_to = table.Column<string>(type: "text", nullable: true),
                    gross_weight1 = table.Column<int>(type: "integer", nullable: false),
                    gross_date1 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    gross_time1 = table.Column<string>(type: "text", nullable: true),
                    tare_weight1 = table.Column<int>(type: "integer", nullable: false),
                    tare_date1 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    tare_time1 = table.Column<string>(type: "text", nullable: true),
                    net_weight = table.Column<int>(type: "integer", nullable: false),
                    gross_weight2 = table.Column<int>(type: "integer", nullable: false),
                    gross_date2 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    gross_time2 = table.Column<string>(type: "text", nullable: true),
                    tare_weight2 = table.Column<int>(type: "integer", nullable: false),
                    tare_date2 = table.Column<DateTime?>(type: "timestamp without time zone", nullable: true),
                    tare_time2 = table.Column<string>(type: "text", nullable: true),
                    st_item = table.Column<string>(type: "text", nullable: true),
                    st_name = table.Column<string>(type: "text", nullable: true),
                    st_attn = table.Column<string>(type: "text", nullable: true),
                    st_address = table.Column<string>(type: "text", nullable: true),
                    stcsz = table.Column<string>(type: "text", nullable: true),
                    st_directions1 = table.Column<string>(type: "text", nullable: true),
                    st_directions2 = table.Column<string>(type: "text", nullable: true),
                    st_directions3 = table.Column<string>(type: "text", nullable: true),
                    st_farm_bin = table.Column<string>(type: "text", nullable: true),
                    st_crude_protein = table.Column<string>(type: "text", nullable: true),
                    st_crude_fat = table.Column<string>(type: "text", nullable: true),
                    st_crude = table.Column<string>(type: "text", nullable: true),
                    st_feed_rate = table.Column<string>(type: "text", nullable: true),
                    st_med_item0 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount0 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire0 = table.Column<string>(type: "text", nullable: true),
                    st_med_item1 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount1 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire1 = table.Column<string>(type: "text", nullable: true),
                    st_med_item2 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount2 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire2 = table.Column<string>(type: "text", nullable: true),
                    st_med_item3 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount3 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire3 = table.Column<string>(type: "text", nullable: true),
                    st_med_item4 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount4 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire4 = table.Column<string>(type: "text", nullable: true),
                    st_med_item5 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount5 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire5 = table.Column<string>(type: "text", nullable: true),
                    st_med_item6 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount6 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire6 = table.Column<string>(type: "text", nullable: true),
                    st_med_item7 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount7 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire7 = table.Column<string>(type: "text", nullable: true),
                    st_med_item8 = table.Column<string>(type: "text", nullable: true),
                    st_med_amount8 = table.Column<string>(type: "text", nullable: true),
                    st_med_expire8 = table.Column<string>(type: "text", nullable: true),
                    st_spare0 = table.Column<string>(type: "text", nullable: true),
                    st_spare1 = table.Column<string>(type: "text", nullable: true),
                    st_spare2 = table.Column<string>(type: "text", nullable: true),
                    st_spare3 = table.Column<string>(type: "text", nullable: true),
                    st_spare4 = table.Column<string>(type: "text", nullable: true),
                    st_spare5 = table.Column<string>(type: "text", nullable: true),
                    st_spare6 = table.Column<string>(type: "text", nullable: true),
                    st_spare7 = table.Column<string>(type: "text", nullable: true),
                    st_spare8 = table.Column<string>(type: "text", nullable: true),
                    st_spare9 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients0 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients1 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients2 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients3 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients4 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients5 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients6 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients7 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients8 = table.Column<string>(type: "text", nullable: true),
                    st_ingredients9 = table.Column<string>(type: "text", nullable: true),
                    st_extra_item0 = table.Column<string>(type: "text", nullable: true),
                    st_extra_item1 = table.Column<string>(type: "text", nullable: true),
                    st_extra_item2 = table.Column<string>(type: "text", nullable: true),
                    st_extra_item3 = table.Column<string>(type: "text", nullable: true),
                    st_extra_item4 = table.Column<string>(type: "text", nullable: true),
                    st_extra_item5 = table.Column<string>(type: "text", nullable: true),
                    st_extra_item6 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // Like the other tables, this one gets a named primary key and no check or
                    // foreign key constraints, so every other column accepts nulls or any value of
                    // its type as declared above.
                    table.PrimaryKey("pk_scale_ticket_outbound", x => x.id);
                });
        }

        /// <summary>
        /// Reverses Up when the migration is rolled back. Each DropTable removes the table together
        /// with its primary key constraint and all of its rows, and nothing here copies the data
        /// elsewhere first.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The drops can run in any order because no table here references another. If a later
            // migration adds a foreign key between these tables, this sequence would need to drop
            // the referencing table first.
            migrationBuilder.DropTable(
                name: "scale_plc_command");

            // Dropping the inbound tickets also discards their stored weights and quality
            // readings, and rolling forward again recreates the table empty.
            migrationBuilder.DropTable(
                name: "scale_ticket_inbound");

            // Dropping the outbound tickets last removes the widest of the three tables. Any new
            // slot columns added to it by later migrations must be removed by those migrations'
            // own Down steps before this one runs.
            migrationBuilder.DropTable(
                name: "scale_ticket_outbound");
        }
    }
}
