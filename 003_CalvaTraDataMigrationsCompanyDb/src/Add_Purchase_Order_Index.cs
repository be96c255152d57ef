/*
 * Adds trigram search support, search-queue triggers and fulfillment views for purchase orders in
 * the company database. Up creates the search terms table and its index, attaches triggers to both
 * purchase order tables, queues every existing order for reindexing, and then builds views that
 * each read the views created before them. Down removes the triggers, the table and the views,
 * dropping each view before the views it reads.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NpgsqlTypes;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataMigrations.Lib;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20231031134325_Add_Purchase_Order_Index")]
    public partial class Add_Purchase_Order_Index : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "purchase_order_search_terms",
                schema: "search",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_purchase_order_search_terms", x => x.id);
                });

            // A GIN index with gin_trgm_ops serves trigram similarity and LIKE searches on terms,
            // and it needs the pg_trgm extension in the database.
            migrationBuilder.CreateIndex(
                name: "ix_purchase_order_search_terms_terms",
                schema: "search",
                table: "purchase_order_search_terms",
                column: "terms")
                .Annotation("Npgsql:IndexMethod", "gin")
                .Annotation("Npgsql:IndexOperators", new[] { "gin_trgm_ops" });


            // Every inserted, updated or deleted row in either table calls
            // search.search_queue_push, which this migration does not create, so it must already
            // exist.
            migrationBuilder.Sql(@"
CREATE TRIGGER purchase_order_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON purchase_order FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();

CREATE TRIGGER purchase_order_detail_search_update_trigger 
  AFTER INSERT OR UPDATE OR DELETE
  ON purchase_order_detail FOR EACH ROW EXECUTE FUNCTION search.search_queue_push();
");

            migrationBuilder.DisableTriggers();
            // Queues one Reindex row per existing purchase order. ON CONFLICT DO NOTHING skips
            // rows that would break a unique constraint on the queue instead of failing.
            migrationBuilder.Sql(@"INSERT INTO search.search_queue (table_name, action, entity_id) 
SELECT 'purchase_order', 'Reindex', id FROM public.purchase_order
ON CONFLICT DO NOTHING;");
            migrationBuilder.EnableTriggers();

            // Only detail quantities whose receive_flag is neither empty nor 'N' count as
            // received, and unmerged PurchaseOrder scans are added on top. For example, a line of
            // 10 with 4 flagged and 6 scanned gives 10 received and is fulfilled. An order is
            // fulfilled when all its lines are, and an order with no lines counts as fulfilled
            // through coalesce.
            migrationBuilder.Sql(@"create view purchase_order_details_fulfilled as
with pod as (
    select id, item_id, sum(quantity) as quantity, sum(quantity * (receive_flag not in('', 'N'))::int) qty_recd
    from purchase_order_detail d
    group by id, item_id
),
scans as (
    select item_id, transaction_id, transaction_type, sum(quantity) as quantity
    from item_scans
    where transaction_type = 'PurchaseOrder' AND is_merged = false
    group by item_id, transaction_id, transaction_type
)
select pod.id, pod.item_id, pod.quantity, pod.qty_recd + coalesce(scans.quantity, 0) as quantity_received,
       (pod.qty_recd + coalesce(scans.quantity, 0)) >= pod.quantity as fulfilled
from pod
    left join scans on scans.item_id = pod.item_id AND scans.transaction_id = pod.id;

create or replace view purchase_orders_fulfilled as
with fulfilled as (
    select d.id, sum(d.fulfilled::int) = count(d.fulfilled) as fulfilled
    from purchase_order_details_fulfilled d
    group by d.id
)
select p.id, coalesce(f.fulfilled, true) as fulfilled
from purchase_order p
         left join fulfilled f on f.id = p.id;");

            // These are inner joins, but purchase_orders_fulfilled has a row for every order, so
            // no order is dropped.
            migrationBuilder.Sql(@"create view purchase_orders_view as
    select p.*, f.fulfilled
from purchase_order p
    join purchase_orders_fulfilled f on f.id = p.id;

create or replace view purchase_order_details_view as
    select d.*, f.fulfilled
from purchase_order_detail d 
    join purchase_order_details_fulfilled f on f.id = d.id and f.item_id = d.item_id;");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The triggers are dropped before the table, and the views go in the order that
            // removes each dependent view first.
            migrationBuilder.Sql(@"drop trigger purchase_order_detail_search_update_trigger on purchase_order_detail;
drop trigger purchase_order_search_update_trigger on purchase_order;");
            migrationBuilder.DropTable(
                name: "purchase_order_search_terms",
                schema: "search");

            migrationBuilder.Sql(@"
drop view if exists purchase_orders_view;
drop view if exists purchase_order_details_view;
drop view if exists purchase_orders_fulfilled;
drop view if exists purchase_order_details_fulfilled;");
        }
    }
}
