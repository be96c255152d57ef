/*
 * Reworks the scan table and builds work-order fulfilment views on top of it. Up empties
 * item_scan, renames the table and its index to plural names, widens transaction_id and id to
 * bigint and re-creates the primary key under the new name. It then creates four views, with each
 * later view reading an earlier one or the scans table. Down drops the views, dependents first,
 * before undoing the table changes in mirror order.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230915195843_Adjust_Item_Scan_Fields")]
    public partial class Adjust_Item_Scan_Fields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // All scan rows are deleted first, so the id and transaction_id type changes below run
            // on an empty table and no existing value has to convert.
            migrationBuilder.Sql("DELETE FROM item_scan");
            // The key is dropped before the rename and re-added afterwards as pk_item_scans, so
            // its name follows the new table name.
            migrationBuilder.DropPrimaryKey(
                name: "pk_item_scan",
                table: "item_scan");

            migrationBuilder.RenameTable(
                name: "item_scan",
                newName: "item_scans");

            migrationBuilder.RenameIndex(
                name: "ix_item_scan_item_id",
                table: "item_scans",
                newName: "ix_item_scans_item_id");

            migrationBuilder.AlterColumn<long>(
                name: "transaction_id",
                table: "item_scans",
                type: "bigint",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "integer");

            // Raw SQL is used so the conversion can carry a USING clause that casts through text;
            // with the table empty, the cast has no rows to act on.
            migrationBuilder.Sql("ALTER TABLE item_scans ALTER COLUMN id TYPE bigint USING id::text::bigint");

            migrationBuilder.AddPrimaryKey(
                name: "pk_item_scans",
                table: "item_scans",
                column: "id");
            
            // managing work orders

            migrationBuilder.Sql(@"create view work_order_details_fulfilled as
with wd as (
    select id, item_id, sum(ordered_quantity) as ordered_quantity, sum(sell_quantity) as sell_quantity
    from work_order_detail
    group by id, item_id
),
scans as (
    select item_id, transaction_id, transaction_type, sum(quantity) as quantity
    from item_scans
    where transaction_type = 'WorkOrder' AND is_merged = false
    group by item_id, transaction_id, transaction_type
)
select wd.id, wd.item_id, wd.sell_quantity + coalesce(s.quantity, 0) as picked_quantity,
    case sign(wd.ordered_quantity)
        when -1 then wd.sell_quantity + coalesce(s.quantity, 0) <= wd.ordered_quantity
        when 1 then wd.sell_quantity + coalesce(s.quantity, 0) >= wd.ordered_quantity
        else true
    end as fulfilled
from wd
    left join scans s on wd.id = s.transaction_id AND wd.item_id = s.item_id;");

            // The work_order_details_fulfilled view created just above takes picked as
            // sell_quantity plus unmerged WorkOrder scans and compares it by the sign of
            // ordered_quantity. Ordered 5, sold 2 and scanned 3 gives 5 >= 5, so fulfilled;
            // ordered -4 needs picked <= -4; ordered 0 is always fulfilled. This view marks an
            // order fulfilled when the number of true detail rows equals the number of detail
            // rows.
            migrationBuilder.Sql(@"create or replace view work_orders_fulfilled as
with fulfilled as (
    select id, sum(fd.fulfilled::int) = count(fd.fulfilled) as fulfilled
    from work_order_details_fulfilled fd
    group by fd.id
)
select w.id, f.fulfilled
from work_order w
    left join fulfilled f on f.id = w.id;");

            // A work order with no detail rows has a null fulfilled in work_orders_fulfilled,
            // which COALESCE turns into false.
            migrationBuilder.Sql(@"CREATE OR REPLACE VIEW work_orders_view AS
SELECT w.*, COALESCE(f.fulfilled, false) AS fulfilled
FROM work_order w
    LEFT JOIN work_orders_fulfilled f ON f.id = w.id");
            // The join is on both id and item_id because the details view is grouped by that pair;
            // detail rows with no match read as not fulfilled.
            migrationBuilder.Sql(@"CREATE OR REPLACE VIEW work_order_details_view AS
SELECT wd.*, COALESCE(f.fulfilled, false) AS fulfilled
FROM work_order_detail wd
    LEFT JOIN work_order_details_fulfilled f on f.id = wd.id AND f.item_id = wd.item_id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
            // Views go first, each before the views it reads, since PostgreSQL refuses to change
            // the type of a column that a view uses.
            migrationBuilder.Sql(@"
DROP VIEW IF EXISTS work_orders_view; 
DROP VIEW IF EXISTS work_order_details_view; 
DROP VIEW IF EXISTS work_orders_fulfilled;
DROP VIEW IF EXISTS work_order_details_fulfilled;");
            migrationBuilder.Sql("DELETE FROM item_scans");
            migrationBuilder.DropPrimaryKey(
                name: "pk_item_scans",
                table: "item_scans");

            migrationBuilder.RenameTable(
                name: "item_scans",
                newName: "item_scan");

            migrationBuilder.RenameIndex(
                name: "ix_item_scans_item_id",
                table: "item_scan",
                newName: "ix_item_scan_item_id");

            // transaction_id is narrowed back to integer on the table emptied just above.
            migrationBuilder.AlterColumn<int>(
                name: "transaction_id",
                table: "item_scan",
                type: "integer",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "bigint");

            // The id cast back to uuid also runs on the emptied table, so no bigint value has to
            // convert.
            migrationBuilder.Sql("ALTER TABLE item_scan ALTER COLUMN id TYPE uuid USING id::text::uuid");

            migrationBuilder.AddPrimaryKey(
                name: "pk_item_scan",
                table: "item_scan",
                column: "id");
        }
    }
}
